using UnityEngine;

/// <summary>
/// Signals through commitHandler that the item has received its data,
/// so that the list can then set the item's local position.
/// </summary>
public class UIAdaptiveItemRenderer : UIItemRenderer
{
    /// <summary>
    /// commit handler.
    /// </summary>
    public TypeEventHandler commitHandler;

    /// <summary>
    /// Signals the list on every commit; commitHandler must be set before data arrives, since no
    /// null check is made.
    /// </summary>
    protected override void CommitData()
    {   
        commitHandler.Invoke("Datainvalid", mData);
    }
}
