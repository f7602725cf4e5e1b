/// <summary>
/// The lineup's state; openType is the view the Formation module opens on.
/// </summary>
public class FormationModel : Model
{
    public static int openType;
}
