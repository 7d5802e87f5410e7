using System;
using System.Collections.Generic;
using VelmeLio.MainMenu;
using Xunit;

/// <summary>The menu event dispatch; Game's scene bookkeeping is tested on the game's own flow in MainMenuTests.</summary>
public class GameSceneTests
{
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
