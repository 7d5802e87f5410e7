using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VelmeLio;
using VelmeLio.MainMenu;
using VelmeLio.Narrative;
using VelmeLio.Scripts;
using Xunit;

/// <summary>
/// Each test drives the game through Host: it starts a scene, then runs frames or seconds before
/// checking the result.
/// </summary>
public class MainMenuTests
{
    /// <summary>
    /// One second gives the fade and the added scenes time to settle; the first test expects the
    /// cover fully clear by then.
    /// </summary>
    private static void OpenMenu()
    {
        Host.Start(Game.MainMenuScene);
        Host.Seconds(1f);
    }

    private static void ClickUI(string name)
    {
        Host.Ui(EventSystem.FindByName(name));
    }

    private static SimpleButton Button(string label)
    {
        return EventSystem.FindByName(label).GetComponentInParent<SimpleButton>();
    }

    private static string[] SceneNames()
    {
        return Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();
    }

    private static AudioSource[] Sources(string name)
    {
        return GameObject.Find(name).GetComponents<AudioSource>();
    }

    [Fact]
    public void StartAddsFadeAndAudioOnceFadesInAndOpensTheMenu()
    {
        OpenMenu();

        // The main menu scene comes first, and the fade and audio scenes are each added exactly
        // once.
        Assert.Equal(new[] { "mainmenu", "ui_fade", "audio" }, SceneNames());
        Assert.Equal(0f, UnityEngine.Object.FindObjectOfType<ScreenFade>().cover.alpha);
        var labels = GameObject.Find("Buttons").GetComponentsInChildren<TMPro.TextMeshProUGUI>();
        Assert.Equal(new[] { "New Game", "Quit" }, labels.Select(t => t.text));
    }

    [Fact]
    public void MenuButtonAnimatesSwitchesSpritePlaysAndRaisesItsEvents()
    {
        OpenMenu();
        var go = EventSystem.FindByName("New Game");
        var button = Button("New Game");
        var image = button.GetComponent<Image>();

        EventSystem.Enter(go);
        Host.Seconds(0.5f);
        // After half a second of hover the button has grown to 1.25 times its size.
        Assert.Equal(1.25f, button.transform.localScale.x, 3);
        Assert.Equal("button_selected", image.sprite.name);

        EventSystem.Click(go);
        Assert.Equal("button_clicked", image.sprite.name);
        // The click sound plays on the first AudioSource of the Sound object.
        Assert.Equal("button_click", Sources("Sound")[0].clip.name);
        // ButtonInvokeMenuEvent's Menu/Disable reached the menu: no button takes a click now.
        Assert.False(button.interactable);
        Assert.False(Button("Quit").interactable);
        // New Game reached the NarrativeLoader: character creation opens.
        Host.Seconds(1.5f);
        Assert.Equal(NarrativeManager.FullscreenScene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NewGameAndGameOverSwitchTheMainSceneKeepingOnlyTheUIScenesAskedFor()
    {
        OpenMenu();
        var cover = UnityEngine.Object.FindObjectOfType<ScreenFade>();
        int loaded = 0;
        // Counts scene loads from here on; the set-out below must cause exactly one.
        Game.Instance.OnSceneLoaded(() => loaded++);

        // New Game, character creation's first choice and Set out: the world map.
        void SetOut()
        {
            ClickUI("New Game");
            Host.Seconds(1.5f);
            foreach (string option in new[] { "A brute, strong of arm", "Set out" })
            {
                ClickUI(option);
                Host.Frames(2);
            }
        }
        SetOut();
        // The main menu scene is gone, while the fade and audio scenes stay and the game UI is
        // added.
        Assert.Equal(new[] { "ui_fade", "audio", "worldmap", Scenes.GameUI }, SceneNames());
        // The main menu's Menu leaves the menu events with its scene.
        var listeners = (System.Collections.IDictionary)typeof(MenuEventHandler).GetField("m_listeners", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
        Assert.DoesNotContain(listeners.Values.Cast<System.Collections.Generic.List<Action<string>>>().SelectMany(l => l), l => l.Target is Menu m && m == null);
        Assert.Equal("worldmap", SceneManager.GetActiveScene().name);
        Assert.Equal(1, loaded);

        // Run 1 leaves an entry chosen in its journal.
        ClickUI("JournalButton");
        ClickUI("Journey");
        Host.Seconds(1f);
        Game.Instance.GameOver(Game.GameOverCause.Starvation);
        Host.Seconds(1f);

        Assert.Equal(new[] { "ui_fade", "audio", "mainmenu" }, SceneNames());
        // The same fade object is still there, so returning to the menu does not rebuild it.
        Assert.Same(cover, UnityEngine.Object.FindObjectOfType<ScreenFade>());
        Assert.Equal("Game over: you starved to death.", GameObject.Find("HeadsUp/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.NotNull(EventSystem.FindByName("New Game"));

        // Run 2's journal starts closed and opens on its button.
        SetOut();
        // Run 1 opened its journal, yet run 2's journal starts hidden.
        var journal = VelmeLio.Journal.JournalManager.instance_.journal.GetComponent<CanvasGroup>();
        Assert.Equal(0f, journal.alpha);
        ClickUI("JournalButton");
        Assert.Equal(1f, journal.alpha);
    }

    [Theory]
    [InlineData("ui Quit")]
    [InlineData("ui QuitButton")]
    public void QuitItemAndQuitButtonEndTheExample(string command)
    {
        Host.Start();
        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        // The commands wait one second, quit, then show. After the quit, the only output is the
        // one line checked below.
        Console.SetIn(new StringReader("wait 1\n" + command + "\nshow\n"));
        try
        {
            Program.Main();
        }
        finally
        {
            // Restoring stdout in finally keeps later tests from writing into this StringWriter
            // even when Main throws.
            Console.SetOut(stdout);
        }

        Assert.True(Application.QuitRequested);
        Assert.Equal("The game quit.", output.ToString().Trim());
    }

    [Fact]
    public void TitleMovesAndTurnsToItsNextStateOnEachOfItsEvents()
    {
        OpenMenu();
        var title = (RectTransform)GameObject.Find("Title").transform;
        var text = GameObject.Find("TitleText").transform;
        Host.Seconds(2.5f);
        Assert.Equal(300f, title.anchoredPosition3D.y);
        Assert.Equal(10f, text.eulerAngles.z, 2);

        MenuEventHandler.InvokeEvent("MAIN", "Menu/Close");
        Host.Seconds(0.25f);
        // A quarter second into the move the title is strictly between its two end heights, 300
        // and 700.
        Assert.InRange(title.anchoredPosition3D.y, 301f, 699f);
        Host.Seconds(2.5f);
        Assert.Equal(700f, title.anchoredPosition3D.y);
        // Comparing against identity with Quaternion.Angle accepts both 0 and 360 degrees.
        Assert.Equal(0f, Quaternion.Angle(text.rotation, Quaternion.identity), 2);
    }

    [Fact]
    public void MenuMusicCrossfadesInAndAClickSoundIsSkippedWhileAnotherPlays()
    {
        Host.Start(Game.MainMenuScene);
        Host.Seconds(1.5f);
        var music = Sources("Music");
        Assert.Equal("MainMenuTheme", music[1].clip.name);
        // At 1.5 s the theme is partway through its crossfade; one second later it is at full
        // volume and the first source has stopped.
        Assert.InRange(music[1].volume, 0.1f, 0.9f);
        Host.Seconds(1f);
        Assert.Equal(1f, music[1].volume);
        Assert.False(music[0].isPlaying);

        var voice = new AudioClip { name = "voice" };
        SoundPlayer.Instance.PlayClip(voice);
        ClickUI("QuitButton");
        // The voice clip is still on the Sound source, so the click did not replace it.
        Assert.Same(voice, Sources("Sound")[0].clip);
    }

    [Fact]
    public void ADisabledMenuItemRaisesNothingUntilTheMenuIsEnabled()
    {
        OpenMenu();
        // The event disables the menu, so the click on Quit is ignored until the matching Enable.
        MenuEventHandler.InvokeEvent("MAIN", "Menu/Disable");
        ClickUI("Quit");
        Assert.False(Application.QuitRequested);

        MenuEventHandler.InvokeEvent("MAIN", "Menu/Enable");
        ClickUI("Quit");
        Assert.True(Application.QuitRequested);
    }
}
