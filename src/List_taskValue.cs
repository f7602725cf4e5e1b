/// <summary>
/// Holds an id with finish, num and showAni values, with no logic of its own.
/// </summary>
public class List_taskValue
{
    public int finish;
    public int id;
    public int num;
    public int showAni;
}
