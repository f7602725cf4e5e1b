/// <summary>
/// One mail: ctype its kind ("arena" and "indiana" link to those screens, "friend" can be answered,
/// "friend_apply" and "family_invite" wait for agree or refuse while status is 0), from the sender.
/// </summary>
public class MailValue
{
    public int id;
    public string ctype;
    public int from_id;
    public string from_name;
    public string content;
    public string time;
    public int status;
}
