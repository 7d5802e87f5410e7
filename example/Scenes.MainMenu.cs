// The main menu scene and the scenes it adds: ui_fade (the fade cover and the heads-up text) and audio.
using CalviLix.Util;
using UnityEngine;
using UnityEngine.SceneManagement;
using VelmeLio.MainMenu;
using VelmeLio.Narrative;
using VelmeLio.Scripts;

public static partial class Scenes
{
    static partial void RegisterMainMenu()
    {
        var theme = new AudioClip { name = "MainMenuTheme" };
        SceneManager.RegisterScene(VelmeLio.Game.MainMenuScene, () =>
        {
            var root = new GameObject("MainMenu");
            root.AddComponent<MainMenuInit>();
            root.AddComponent<ULogInit>().verboseLevels = new[] { ULog.Verbose.Info, ULog.Verbose.Warning, ULog.Verbose.Error };
            var invoker = root.AddComponent<EventInvoker>();
            invoker.Key = "MAIN";
            invoker.InvokeOnStart = "Menu/Open";
            // New Game starts character creation.
            var chargen = root.AddComponent<NarrativeLoader>();
            chargen.EventKey = "MAIN";
            chargen.eventId = "Events/NewGame";
            chargen.data = Resources.Load<NarrativeData>("NarrativeData/Chargen/Chargen");
            root.AddComponent<QuitEventHandler>().EventKey = "MAIN";
            var music = root.AddComponent<PlayTrack>();
            music.track = new MusicController.Track { clip = theme };
            music.fade = MusicController.FadeType.Crossfade;
            View("Prefabs/MainMenu/MainMenuCanvas");
        });
        SceneManager.RegisterScene("ui_fade", () =>
        {
            View("Prefabs/UI/ScreenFade");
            View("Prefabs/UI/HeadsUp");
        });
        SceneManager.RegisterScene("audio", () =>
        {
            new GameObject("Sound").AddComponent<AudioSource>().playOnAwake = false;
            var music = new GameObject("Music");
            music.AddComponent<AudioSource>().playOnAwake = false;
            music.AddComponent<AudioSource>().playOnAwake = false;
        });
    }

    /// <summary>An instance of a view in the scene being built, named as the view (as a scene file names it).</summary>
    public static GameObject View(string path)
    {
        var view = Resources.Load<GameObject>(path);
        var go = Object.Instantiate(view);
        go.name = view.name;
        return go;
    }
}
