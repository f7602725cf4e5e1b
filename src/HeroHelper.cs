/// <summary>
/// Hero helpers.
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

    /// <summary>
    /// Called when something the lineup heroes' attributes come from changes; nothing here keeps them.
    /// </summary>
    public static void InvalidateLineupHeroAttributeCache()
    {
    }
}
