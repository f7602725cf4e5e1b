public class AccPayRewardVO
{
}
