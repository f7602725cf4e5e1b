/// <summary>
/// Hero attribute sums, as far as the files in the build call them.
/// </summary>
public static class HeroHelper
{
    /// <summary>
    /// Drops the kept attribute sums of the lineup heroes, which the active formation changes. No
    /// file in the build sums or keeps them yet, so there is nothing to drop.
    /// </summary>
    public static void InvalidateLineupHeroAttrbuteCache()
    {
    }
}
