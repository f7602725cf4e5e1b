/// <summary>
/// The winner of the last boss battle (BossBattleVO.last_win_name): kname is the killer's name.
/// </summary>
public class LastWinInfo
{
    public string kname;
}
