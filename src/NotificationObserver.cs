/// <summary>
/// An observer of a Model's notifications; data is whatever the model passes with the type.
/// </summary>
public delegate void NotificationObserver(object data);
