/// <summary>
/// A username and a password held as two public strings.
/// </summary>
public class AccountValue
{
    public string password;
    public string username;
}
