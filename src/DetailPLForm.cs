/// <summary>
/// The answers of a confirmation, as an Alert hands them to its handler: PL_YES is the yes button
/// (AlertButton.YES).
/// </summary>
public enum DetailPLForm
{
    PL_YES = (int)AlertButton.YES,
}
