/// <summary>
/// An event of a list row or window: the kind of event and the data it concerns.
/// </summary>
public delegate void TypeEventHandler(string type, object data);
