/// <summary>
/// The button sets of an Alert: a single yes button, or yes and no.
/// </summary>
public enum AlertType
{
    YES,
    YESNO,
}
