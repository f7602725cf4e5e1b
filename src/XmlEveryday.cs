/// <summary>
/// Config-table row: one daily task.
/// </summary>
public class XmlEveryday
{
    public int id;
    public string module_name;
    public int module_type;
    public int level_limit;
    public string mission_info;
    public string mission_limit;
    public string main_reward;
    public string minor_reward;
    public int show_minor;
}
