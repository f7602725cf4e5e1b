/// <summary>
/// The army group's state; ShowType is the view the ArmyGroup module opens on.
/// </summary>
public class ArmyGroupModel : Model
{
    public static int ShowType;
}
