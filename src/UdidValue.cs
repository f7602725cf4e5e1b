/// <summary>
/// The login reply's info (LoginModel): type "ok" on success, status 1 or 2 for the next step, and the
/// platform keys sent back on create and enter.
/// </summary>
public class UdidValue
{
    public string type;
    public int status;
    public string p_name;
    public int p_uid;
    public int user_id;
    public int server_id;
    public string check_key;
}
