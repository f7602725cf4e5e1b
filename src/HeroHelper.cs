using System.Collections.Generic;

/// <summary>
/// Hero helpers: the attributes of the lineup's heroes are worked out once and kept until something
/// they come from changes.
/// </summary>
public static class HeroHelper
{
    private static Dictionary<int, AttributeValue> mLineupHeroAttributes;

    /// <summary>
    /// The attributes the lineup heroes gain from their fates (缘分), as the server gives them with
    /// the player (GlobalModel.FateAttribute).
    /// </summary>
    public static AttributeValue GetFateAttribute()
    {
        return ModelManager.GetModel<GlobalModel>().FateAttribute;
    }

    /// <summary>
    /// Drops the kept lineup attributes, so they are worked out again when next asked for.
    /// </summary>
    public static void InvalidateLineupHeroAttrbuteCache()
    {
        mLineupHeroAttributes = null;
    }
}
