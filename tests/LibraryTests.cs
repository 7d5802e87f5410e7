using System;
using System.Collections.Generic;
using CalviLix.Util;
using Fungus;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void AStarGoesAroundACostlyCellAndFailsWhenTheEndIsWalledOff()
    {
        // The route straight across passes through the cell costing 9, so the path detours through
        // four cells of cost 1.
        var map = new float[3, 3] { { 1, 1, 1 }, { 9, 1, 1 }, { 1, 1, 1 } };
        List<Tuple<int, int>> path = new AStar(map, AStar.Fun.GetManhattanDistance).AStarSearch(0, 0, 2, 0);
        Assert.Equal(new[] { (0, 0), (0, 1), (1, 1), (2, 1), (2, 0) }, path.ConvertAll(t => (t.Item1, t.Item2)));

        // Both neighbours of (2, 2) become impassable, and a search with no route gives null, not
        // an empty list.
        map[1, 2] = map[2, 1] = float.PositiveInfinity;
        Assert.Null(new AStar(map, AStar.Fun.GetManhattanDistance).AStarSearch(0, 0, 2, 2));
    }

    [Fact]
    public void ULogWritesOnUpdateWhatPassesTheMainMenusLevelsAndItsInitsFilter()
    {
        Host.Start(VelmeLio.Game.MainMenuScene);
        UnityEngine.Object.FindObjectOfType<ULogInit>().filter = "keep";
        Host.Frames(1);
        string logged = Host.Output(() =>
        {
            ULog.Log("keep me", ULog.Verbose.Warning);
            ULog.Log("keep quiet", ULog.Verbose.Debug);
            ULog.Log("other", ULog.Verbose.Info, "keeper");
            ULog.Log("drop me", ULog.Verbose.Warning);
        });
        // Nothing is written until the next frame's update.
        Assert.Equal("", logged);

        logged = Host.Output(() => Host.Frames(1));
        Assert.Contains("keep me", logged);
        // The tag "keeper" passes the filter even though the message doesn't contain "keep".
        Assert.Contains("[keeper]</b> - </color>other", logged);
        // "keep quiet" matches the filter but is dropped at Debug level.
        Assert.DoesNotContain("quiet", logged);
        Assert.DoesNotContain("drop", logged);
    }

    [Fact]
    public void UnityWaitCallsBackAfterTheDelayOrNextFrame()
    {
        Host.Start();
        int late = 0, soon = 0;
        UnityWait.Wait(() => late++, 0.5f);
        UnityWait.Wait(() => soon++);
        Assert.Equal(0, soon);
        Host.Frames(1);
        Assert.Equal(1, soon);
        Host.Seconds(0.45f);
        Assert.Equal(0, late);
        Host.Seconds(0.1f);
        Assert.Equal(1, late);
    }

    [Fact]
    public void PrefabLoaderPreloadsAndCompletesOnceASecondLater()
    {
        Host.Start();
        PrefabLoader.AddToPreloadList(new GameObject("crate"));
        int done = 0;
        PrefabLoader.OnPreloadComplete += () => done++;
        PrefabLoader.Preload();
        GameObject copy = GameObject.Find("__crate__PRELOAD");
        Assert.True(copy.activeSelf);
        Host.Seconds(0.95f);
        Assert.Equal(0, done);
        Host.Seconds(0.1f);
        Assert.Equal(1, done);
        Assert.False(copy.activeSelf);

        // A second preload does not raise the completion event again.
        PrefabLoader.Preload();
        Host.Seconds(1.1f);
        Assert.Equal(1, done);
        PrefabLoader.CleanPreloads();
    }

    [Fact]
    public void AsyncActionCompletesForwardsAndRunsLateCallbacks()
    {
        var action = new AsyncAction<int>();
        int sum = 0;
        action.OnComplete(r => sum += r).OnComplete(r => sum += r);
        action.complete(2);
        Assert.Equal(4, sum);
        // A callback added after completion runs at once with the kept result: 4 + 10 × 2 = 24.
        action.OnComplete(r => sum += 10 * r);
        Assert.Equal(24, sum);

        var sub = new AsyncAction<int>();
        var outer = new AsyncAction<int> { SubAction = sub };
        int own = 0, forwarded = 0;
        outer.OnComplete(r => own = r);
        sub.OnComplete(r => forwarded = r);
        // With a SubAction set, the result goes to the sub-action, and the outer's own callback is
        // not run.
        outer.complete(3);
        Assert.Equal((0, 3), (own, forwarded));
    }

    [Fact]
    public void FungusBreakLeavesItsWhileAndOnlyItsOwn()
    {
        Host.Start();
        Block NewBlock(params Type[] commands)
        {
            var block = new GameObject("block").AddComponent<Block>();
            foreach (Type t in commands)
            {
                block.CommandList.Add((Command)block.gameObject.AddComponent(t));
            }
            return block;
        }

        Block loop = NewBlock(typeof(While), typeof(Break), typeof(End));
        loop.StartExecution();
        Host.Frames(3);
        Assert.False(loop.IsExecuting());

        // a Break after a loop that has closed just goes on
        Block after = NewBlock(typeof(While), typeof(End), typeof(Break));
        ((While)after.CommandList[0]).Condition = () => false;
        after.StartExecution();
        Host.Frames(3);
        Assert.False(after.IsExecuting());
    }
}
