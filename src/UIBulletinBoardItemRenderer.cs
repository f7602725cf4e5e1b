/// <summary>
/// One news item of the bulletin board: its title over its text.
/// </summary>
public class UIBulletinBoardItemRenderer : UIItemRenderer
{
    protected override void CommitData()
    {
        BoardsNewsInfoValue news = (BoardsNewsInfoValue)mData;
        UnityHelper.GetLabel(this, "Title").text = news.title;
        UnityHelper.GetLabel(this, "Content").text = news.content;
    }
}
