namespace Engine.Helper
{
    /// <summary>
    /// The engine's logger. Nothing in src calls it: FateAttributeController names it in an alias only,
    /// and the game logs through the global Logger.
    /// </summary>
    public static class Logger
    {
    }
}
