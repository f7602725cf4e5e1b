/// <summary>
/// One board news entry: a title string and its content string.
/// </summary>
public class BoardsNewsInfoValue
{
    public string title;
    public string content;
}
