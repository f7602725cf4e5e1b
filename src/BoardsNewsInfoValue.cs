public class BoardsNewsInfoValue
{
}
