/// <summary>
/// Called by SocketManager with a reply and the request it answers (an empty object for a server push).
/// The callers read the reply from the first argument and their own request from the second.
/// </summary>
public delegate void SocketCallback(ASObject response, ASObject request);
