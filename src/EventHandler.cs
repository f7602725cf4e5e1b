/// <summary>
/// A handler of one value, as an HTTP answer or a window's close.
/// </summary>
public delegate void EventHandler(object data);
