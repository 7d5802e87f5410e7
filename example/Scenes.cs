// The scene builders: Unity scenes aren't files here, so each scene the game loads is registered with a builder.
public static class Scenes
{
    public const string MainMenu = "mainmenu";

    /// <summary>Registers a builder for every scene the game loads (added as the scenes are made).</summary>
    public static void Register()
    {
    }
}
