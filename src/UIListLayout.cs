using UnityEngine;

/// <summary>
/// A list laid out downward, one row per item; the rows' events reach EventHandler.
/// </summary>
public class UIListLayout : UIListContent
{
    public TypeEventHandler EventHandler
    {
        get { return eventHandler; }
        set { eventHandler = value; }
    }
}
