/// <summary>
/// A handler with no arguments, as UpdateManager's timers call it.
/// </summary>
public delegate void VoidEventHandler();
