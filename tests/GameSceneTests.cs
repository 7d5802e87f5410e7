using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using VelmeLio;
using VelmeLio.MainMenu;
using Xunit;

/// <summary>Game's scene bookkeeping and the menu event dispatch.</summary>
public class GameSceneTests
{
    /// <summary>A scene object that logs its Awake, its scene-loaded callback and its Start.</summary>
    public class Probe : MonoBehaviour
    {
        public static List<string> Log = new List<string>();

        void Awake()
        {
            Log.Add(name + " awake");
            Game.Instance.OnSceneLoaded(() => Log.Add(name + " loaded"));
        }

        void Start()
        {
            Log.Add(name + " start");
        }
    }

    static void StartWithTestScenes()
    {
        Host.Start();
        Probe.Log.Clear();
        foreach (string name in new[] { "t_first", "t_second", "t_ui_a", "t_ui_b" })
        {
            SceneManager.RegisterScene(name, () => new GameObject(name).AddComponent<Probe>());
        }
        SceneManager.LoadScene("t_first");
        Host.Frames(2);
    }

    [Fact]
    public void SceneLoadedCallbackRunsOnceBetweenAwakeAndStartOfTheMainScene()
    {
        StartWithTestScenes();
        Assert.Equal(new[] { "t_first awake", "t_first loaded", "t_first start" }, Probe.Log);

        Game.Instance.SetMainScene("t_second");
        Host.Frames(2);

        Assert.Equal(new[] { "t_first awake", "t_first loaded", "t_first start", "t_second awake", "t_second loaded", "t_second start" }, Probe.Log);
        Assert.False(SceneManager.GetSceneByName("t_first").isLoaded);
        Assert.Equal("t_second", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CleanUISceneUnloadsOnlyTheUIScenesNotAskedForAgain()
    {
        StartWithTestScenes();
        Game.Instance.AddUI("t_ui_a");
        Game.Instance.AddUI("t_ui_b");
        Game.Instance.AddUI("t_ui_a");
        Host.Frames(1);
        Assert.Equal(3, SceneManager.sceneCount);

        Game.Instance.SetMainScene("t_second");
        Game.Instance.OnSceneLoaded(() =>
        {
            Game.Instance.AddUI("t_ui_a");
            Game.Instance.CleanUIScenes();
        });
        Host.Frames(2);

        Assert.True(SceneManager.GetSceneByName("t_ui_a").isLoaded);
        Assert.False(SceneManager.GetSceneByName("t_ui_b").isLoaded);
        Assert.Equal(2, SceneManager.sceneCount);
    }

    [Fact]
    public void MenuEventsReachTheirKeyAndResetDuringDispatchDropsTheRest()
    {
        Host.Start();
        var got = new List<string>();
        Action<string> resets = id => { got.Add("resets " + id); MenuEventHandler.Reset(); };
        MenuEventHandler.RegisterListener("MAIN", id => got.Add("main " + id));
        MenuEventHandler.RegisterListener("OTHER", id => got.Add("other " + id));
        MenuEventHandler.UnregisterListener("NONE", resets);

        MenuEventHandler.InvokeEvent("MAIN", "Menu/Open");
        Assert.Equal(new[] { "main Menu/Open" }, got);

        MenuEventHandler.RegisterListener("MAIN", resets);
        MenuEventHandler.RegisterListener("MAIN", id => got.Add("late " + id));
        got.Clear();
        MenuEventHandler.InvokeEvent("MAIN", "Play");
        MenuEventHandler.InvokeEvent("OTHER", "Play");
        Assert.Equal(new[] { "main Play", "resets Play" }, got);
    }
}
