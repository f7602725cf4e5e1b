/// <summary>
/// The tower fight's only key, sent by StartBattle to the tower challenge.
/// </summary>
public class BattleTowerValue
{
    public int floor;
}
