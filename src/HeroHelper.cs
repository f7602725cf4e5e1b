/// <summary>
/// Attributes of the player's heroes.
/// </summary>
public static class HeroHelper
{
    /// <summary>
    /// The attributes the lineup heroes gain from their fates (缘分), as the server gives them with
    /// the player (GlobalModel.FateAttribute).
    /// </summary>
    public static AttributeValue GetFateAttribute()
    {
        return ModelManager.GetModel<GlobalModel>().FateAttribute;
    }
}
