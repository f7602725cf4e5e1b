/// <summary>
/// The buttons of an Alert, as given to its handler.
/// </summary>
public static class AlertButton
{
    public const uint YES = 1;
    public const uint NO = 2;
}
