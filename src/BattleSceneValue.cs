/// <summary>
/// A battle scene's music and name, held as two strings.
/// </summary>
public class BattleSceneValue
{
    public string music;
    public string name;
}
