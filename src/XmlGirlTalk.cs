/// <summary>
/// Config-table row: one line of the guide girl and how often it comes up.
/// </summary>
public class XmlGirlTalk
{
    public string girl_dialogue;
    public int girl_weight;
}
