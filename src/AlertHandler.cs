/// <summary>
/// Called when an Alert closes; detail is the AlertButton that was clicked.
/// </summary>
public delegate void AlertHandler(uint detail);
