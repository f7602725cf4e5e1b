using System.Collections.Generic;

/// <summary>
/// A message object of the server: member names to values, as AMFCoder reads and writes them.
/// </summary>
public class ASObject : Dictionary<string, object>
{
}
