/// <summary>
/// A row of a list (or any view of one value): Data is committed once the row has started and again at
/// the end of each frame in which it was invalidated; the row raises its events through eventHandler.
/// </summary>
public class UIItemRenderer : UIAutoCommitBehaviour
{
    public TypeEventHandler eventHandler;
}
