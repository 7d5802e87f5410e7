// The scene builders: Unity scenes aren't files here, so each scene the game loads is registered with a builder.
public static partial class Scenes
{
    /// <summary>Registers a builder for every scene the game loads; each part lives in its own file.</summary>
    public static void Register()
    {
        RegisterMainMenu();
        RegisterWorldMap();
        RegisterExploration();
        RegisterGameUI();
    }

    static partial void RegisterMainMenu();
    static partial void RegisterWorldMap();
    static partial void RegisterExploration();
    static partial void RegisterGameUI();
}
