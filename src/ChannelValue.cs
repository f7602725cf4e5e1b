/// <summary>
/// A server entry; CreateController saves its name, host, port and flag in PlayerPrefs.
/// </summary>
public class ChannelValue
{
    public int flag;
    public string host;
    public int id;
    public bool isSelected;
    public string name;
    public int port;
}
