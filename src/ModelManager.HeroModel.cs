public static partial class ModelManager
{
    /// <summary>
    /// The heroes' model. Nothing in src calls it: FateAttributeController names it in an alias only.
    /// </summary>
    public class HeroModel : Model
    {
    }
}
