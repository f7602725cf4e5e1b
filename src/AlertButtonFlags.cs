/// <summary>
/// The buttons an Alert shows, as flags of the buttons argument (OK is the YES button).
/// </summary>
public enum AlertButtonFlags : uint
{
    OK = AlertButton.YES,
    YES = AlertButton.YES,
    NO = AlertButton.NO,
    CANCEL = 4,
}
