using System.Collections.Generic;
using System.Linq;
using CalviLix.LevelGeneration.DataObjects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using VelmeLio;
using VelmeLio.DataObjects;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Controller;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.ExplorationGame.Scripts.UI;
using VelmeLio.Scripts;
using Xunit;

public class ExplorationTests
{
    /// <summary>
    /// Collects the combat log lines that arrive after a test subscribes. xUnit builds a new
    /// instance of the class for each test, so each test starts with an empty list.
    /// </summary>
    readonly List<string> m_log = new List<string>();

    /// <summary>
    /// Read again on every access, so after an exit loads a new level these point at the new map,
    /// the new player and the new monsters.
    /// </summary>
    internal static Level L => Level.Instance;
    static Actor Player => L.PlayerEntity.Actor;
    /// <summary>
    /// The faction list comes from TurnDirector, so tests that unregister monsters but still need
    /// them afterwards keep their own copy first.
    /// </summary>
    static Actor[] Monsters => TurnDirector.Instance.GetActorsByFaction(Faction.MONSTER);
    internal static IEnumerable<Cell> Cells => L.Map.Cells.Cast<Cell>();

    /// <summary>The exploration scene (with the pending level, if given), up to the player's first turn; the combat log is
    /// kept.</summary>
    void Start(bool alone = true, string level = null)
    {
        // With a level name, no scene is passed here; the named level is loaded through Game
        // below, and one frame lets that load run before anything is checked.
        Host.Start(level == null ? Game.ExplorationScene : null);
        if (level != null)
        {
            // The name is joined to the Data/Levels folder, so "Cellars" loads the asset at
            // Data/Levels/Cellars under the Resources root.
            Game.Instance.LoadExplorationLevel(Resources.Load<LevelParameters>("Data/Levels/" + level));
            Host.Frames(1);
        }
        CombatLog.Instance.AddTextChangeListener(null, m_log.Add);
        // Monsters out of the turn order neither act nor are seen.
        if (alone) foreach (var m in Monsters) TurnDirector.Instance.UnregisterActor(m);
        // Every test that calls Start begins at the player's first chance to act, with no walk in
        // progress.
        PlayerTurn();
    }

    /// <summary>Runs until the player waits for input: its turn, standing still.</summary>
    internal static void PlayerTurn()
    {
        // The loop is capped at 900 frames, so a turn that never comes fails the test instead of
        // hanging the run. The check passes only when input is in Game mode and the player has
        // neither a target cell nor queued moves, meaning no walk is still under way.
        for (int i = 0; i < 900; i++)
        {
            Host.Frames(1);
            if (GeneralInput.InputMode == GeneralInput.Mode.Game && Player.TargetCell == null && Player.MoveQueueSize == 0) return;
        }
        Assert.Fail("The player's turn never came");
    }

    internal static void Click(Cell cell, int button = 0)
    {
        // The cursor is placed at the screen point the main camera gives for the cell's world
        // position. Button 0 walks; button 1 opens the context menu, as the right-click test
        // shows.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(cell.WorldPosition));
        Input.ClickMouse(button);
        // One frame lets the click be handled. It does not wait for the player's next turn;
        // callers use PlayerTurn for that.
        Host.Frames(1);
    }

    /// <summary>A free floor cell at that walking distance from the cell, if any.</summary>
    internal static Cell FloorAt(Cell from, int distance) =>
        Cells.FirstOrDefault(c => !c.IsBlocked && !c.IsOccupied && c.TriggerCount == 0 && new Path(from, c).RemainingCells.Length == distance);

    /// <summary>The triggers a cell fires on entry.</summary>
    internal static IEnumerable<TriggerData> Triggers(Cell c) =>
        ((IEnumerable<Cell.Trigger>)Host.Get(Host.Get(c, "m_data"), "m_triggers")).Select(t => (TriggerData)Host.Get(t, "m_data"));

    /// <summary>
    /// Passing true includes inactive objects. GetComponentsInChildren also returns each root's own
    /// Transform, so the roots are listed as well.
    /// </summary>
    static IEnumerable<GameObject> SceneObjects() => SceneManager.GetSceneByName(Game.ExplorationScene).GetRootGameObjects()
        .SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject);

    /// <summary>
    /// Single throws unless exactly one cell holds an exit trigger.
    /// </summary>
    static Cell ExitCell => Cells.Single(c => Triggers(c).Any(t => t is PlayerExitTriggerData));

    [Fact]
    public void LevelDrawsRoomsCorridorsTilesAndMonsters()
    {
        // The scene started alone plays a random level.
        Start(alone: false);
        Assert.IsType<LevelParameters.Random>(L.Parameters);
        var floors = Cells.Where(c => !c.IsBlocked).ToList();
        // The outer ring of the map, every cell with x or y at 0 or at size minus one, must be
        // blocked.
        Assert.All(Cells.Where(c => c.Position.x == 0 || c.Position.y == 0 || c.Position.x == L.Map.Size.x - 1 || c.Position.y == L.Map.Size.y - 1),
            c => Assert.True(c.IsBlocked));
        // One area: every floor can be walked to from the player.
        Assert.Equal(floors.Count, new BFS(L.Map.Cells).Search(Player.ActualPositionCell, floors.Count, c => true).Count);
        Assert.All(floors, c => Assert.Contains(c.Tiles, t => t.GameObject != null && t.GameObject.name.StartsWith("Floor")));
        // The exit cell must also be the only cell with any trigger at all.
        Assert.Same(ExitCell, Cells.Single(c => c.TriggerCount > 0));
        Assert.NotNull(L.FloorCollider);
        Assert.NotEmpty(GameObject.Find("_rooms").transform);
        Assert.InRange(Monsters.Length, 3, 5);
        // A drawable type given only weight 0 has no tile to draw.
        var set = ScriptableObject.CreateInstance<TileSetData>();
        // A tile set whose only wall entry has weight 0 leaves nothing to pick for walls, so
        // GetRandomTile returns null.
        set.tiles = new List<TileSetData.TileDataObject> { new TileSetData.TileDataObject { type = Tile.DrawableType.Wall, weight = 0 } };
        set.Load();
        Assert.Null(set.GetRandomTile(Tile.DrawableType.Wall));
    }

    [Fact]
    public void CorridorLeavesARoomByADoorFacingTheOtherRoom()
    {
        // The other room lies south-west, then south-east, much farther aside than below: the door faces west, then east.
        var room = new Room(new Vector2(20, 20), 5, 5);
        // Each corridor is laid over an empty 40 by 40 grid of floats. The checks read the
        // corridor's second-to-last point. The expected X is 18 toward the west room, left of the
        // room's origin x 20, and 25 toward the east room, which is 20 plus the width 5.
        var west = Corridor.Generate(room, new Room(new Vector2(0, 15), 3, 3), new float[40, 40], 0, 0);
        var east = Corridor.Generate(room, new Room(new Vector2(36, 15), 3, 3), new float[40, 40], 0, 0);
        Assert.Equal(18, west[west.Count - 2].X);
        Assert.Equal(25, east[east.Count - 2].X);
        // Far below and a little aside: a south door near the corner on the other room's side.
        room = new Room(new Vector2(20, 20), 9, 9);
        // For the 9 by 9 room at (20,20), both expected points sit at Y 18, below the origin y 20.
        // Their X values, 21 and 24, lean toward the other room's side.
        var southWest = Corridor.Generate(room, new Room(new Vector2(15, 0), 3, 3), new float[40, 40], 0, 0);
        var southEast = Corridor.Generate(room, new Room(new Vector2(31, 0), 3, 3), new float[40, 40], 0, 0);
        Assert.Equal((21, 18), (southWest[southWest.Count - 2].X, southWest[southWest.Count - 2].Y));
        Assert.Equal((24, 18), (southEast[southEast.Count - 2].X, southEast[southEast.Count - 2].Y));
        // A prepared room leaves by its door nearest the other room, and with no doorways by a made one; overlapping
        // rooms get no corridor.
        var data = ScriptableObject.CreateInstance<PreparedRoomData>();
        (data.SizeX, data.SizeY) = (10, 10);
        data.doorways = new[] { new PreparedRoomData.RoomSection { localZ = 5, width = 1, depth = 3, direction = Direction.West },
            new PreparedRoomData.RoomSection { localX = 9, localZ = 5, width = 1, depth = 3, direction = Direction.East } };
        // The prepared room is 10 by 10 at (50,20) and the other room lies west at (30,22). The
        // expected X 48 sits left of 50 whether the west doorway is used or, with no doorways at
        // all, one is made.
        var byDoor = Corridor.Generate(new PreparedRoom(data, new Vector2(50, 20)), new Room(new Vector2(30, 22), 4, 4), new float[80, 40], 0, 0);
        Assert.Equal(48, byDoor[byDoor.Count - 2].X);
        data.doorways = new PreparedRoomData.RoomSection[0];
        var made = Corridor.Generate(new PreparedRoom(data, new Vector2(50, 20)), new Room(new Vector2(30, 22), 4, 4), new float[80, 40], 0, 0);
        Assert.Equal(48, made[made.Count - 2].X);
        // The 4 by 4 room at (22,22) overlaps the 9 by 9 room at (20,20), so no corridor is
        // produced.
        Assert.Empty(Corridor.Generate(room, new Room(new Vector2(22, 22), 4, 4), new float[40, 40], 0, 0));
    }

    [Fact]
    public void PendingRandomLevelDraws()
    {
        Host.Start();
        // The character is created before the parameters are made and loaded, so the drawn level's
        // player must carry the template's name.
        Game.Instance.Player.CreateCharacter(CharacterTemplate.Loader.Instance.GetData("HunterTemplate"));
        var parameters = Game.Instance.World.CreateRandomExplorationParameters();
        Game.Instance.LoadExplorationLevel(parameters);
        PlayerTurn();
        Assert.Same(parameters, L.Parameters);
        Assert.Equal("Hunter", L.PlayerEntity.Name);
    }

    [Fact]
    public void PlayerAndMonstersSpawnAndCameraFollows()
    {
        Start(alone: false);
        var cell = Player.ActualPositionCell;
        Assert.False(cell.IsBlocked);
        Assert.NotNull(Player.GetComponentInChildren<Light>());
        Assert.Equal(Player.transform, Camera.main.GetComponent<CameraFollower>().Target);
        // Only the camera's x offset from the player is checked, within half a unit either way.
        Assert.InRange(Camera.main.transform.position.x - Player.transform.position.x, -0.5f, 0.5f);
        Assert.All(Monsters, m => Assert.Same(m.Entity, m.ActualPositionCell.Entity));
        Assert.All(Monsters, m => Assert.IsType<MonsterController>(m.Controller));
        // One frame after C is pressed, the camera's follow target must be turned off.
        Input.PressKey(KeyCode.C);
        Host.Frames(1);
        Assert.False(ClayCamera.Instance.FollowTarget.enabled);
    }

    [Fact]
    public void TurnsGoByActionTimeWithTiesInArrivalOrder()
    {
        // Start is not used here, so monsters stay registered and the first turn has not been
        // awaited yet.
        Host.Start(Game.ExplorationScene);
        var turns = new List<(Actor actor, ulong time, Vector2Int at)>();
        Actor[] actors = TurnDirector.Instance.GetActors();
        // Each actor's turn starts are recorded with the director's turn time and the actor's grid
        // position at that moment.
        foreach (var a in actors) a.OnTurnStart += () => turns.Add((a, TurnDirector.TurnTime, a.Entity.Position));
        Host.Seconds(1.5f);
        // During the first 1.5 seconds the test requires that no turn has started.
        Assert.Empty(turns);
        PlayerTurn();
        Input.PressKey(KeyCode.Space);
        PlayerTurn();
        // A single wait from time 0 leaves the player at action time 10.
        Assert.Equal(10UL, Player.ActionTime);
        for (int i = 0; i < 2; i++)
        {
            Input.PressKey(KeyCode.Space);
            PlayerTurn();
        }
        // Turn times must never decrease across the whole record.
        Assert.Equal(turns.Select(t => t.time).OrderBy(t => t), turns.Select(t => t.time));
        // All start at time 0, in the order they arrived.
        Assert.Equal(actors, turns.Take(actors.Length).Select(t => t.actor));
        // A monster that stepped in a turn (seen after its controller acted) paid its move's time units by its next turn.
        var steps = Monsters.Select(m => turns.Where(t => t.actor == m).ToList()).SelectMany(ts => ts.Zip(ts.Skip(1), ts.Skip(2)))
            .Where(t => t.First.at != t.Second.at).ToList();
        Assert.NotEmpty(steps);
        Assert.All(steps, t => Assert.Equal((ulong)t.First.actor.Entity.MoveTU, t.Third.time - t.Second.time));
    }

    [Fact]
    public void ClickWalksThePathOneStepATurn()
    {
        Start();
        // Paths are the shortest: as long as the breadth-first distance, for every floor cell within 12 steps.
        var bfs = new BFS(L.Map.Cells);
        for (int d = 1; d <= 12; d++)
        {
            // Search with bound d minus search with bound d-1 leaves exactly the cells whose
            // breadth-first distance is d.
            foreach (Cell c in bfs.Search(Player.ActualPositionCell, d, c => true).Except(bfs.Search(Player.ActualPositionCell, d - 1, c => true)))
            {
                Assert.Equal(d, new Path(Player.ActualPositionCell, c).RemainingCells.Length);
            }
        }
        var target = FloorAt(Player.ActualPositionCell, 4);
        var steps = new List<(Vector2Int, ulong)>();
        // Subscribed after Start, so the turn the player already has is not recorded. A four-step
        // walk therefore yields exactly four entries.
        Player.OnTurnStart += () => steps.Add((L.PlayerEntity.Position, TurnDirector.TurnTime));
        Click(target);
        PlayerTurn();
        Assert.Same(target, Player.ActualPositionCell);
        Assert.Equal(4, steps.Count);
        // Pairs each entry with the one before it. Each step must move one grid unit and cost one
        // MoveTU.
        Assert.All(steps.Skip(1).Zip(steps), s => Assert.Equal(1f, (s.First.Item1 - s.Second.Item1).magnitude));
        Assert.All(steps.Skip(1).Zip(steps), s => Assert.Equal((ulong)L.PlayerEntity.MoveTU, s.First.Item2 - s.Second.Item2));
        // After two more seconds the transform must have finished moving, ending within 0.1 of the
        // cell's world position.
        Host.Seconds(2);
        Assert.InRange((target.WorldPosition - Player.transform.position).magnitude, 0, 0.1f);

        // A monster on the path's next cell makes it invalid: the player neither bumps into it nor jumps past it.
        var beyond = FloorAt(target, 3);
        // Monsters are out of the turn order but still in the scene. The first actor found that is
        // not the player is moved onto the first cell of the path from target to beyond.
        Object.FindObjectsOfType<Actor>().First(a => a != Player).Entity.Relocate(new Path(target, beyond).RemainingCells[0].Position, Vector2.down);
        Click(beyond);
        PlayerTurn();
        Assert.Same(target, Player.ActualPositionCell);
        Assert.Contains(m_log, l => l.Contains("Invalid Path"));
    }

    [Fact]
    public void WalkStopsForEnemyInViewUnlessShiftClickedAndBlockedCellSaysSo()
    {
        Start(alone: false);
        // Only the first monster stays in the turn order.
        foreach (var m in Monsters.Skip(1)) TurnDirector.Instance.UnregisterActor(m);
        var rat = Monsters[0];
        // A stunned monster only passes its turns.
        rat.Entity.Stunned = true;
        var start = Player.ActualPositionCell;
        var walk = FloorAt(start, 4);
        // The rat is placed eight cells beyond the walk's end. After one step it comes into view
        // and the walk stops, leaving the player one cell from the start.
        rat.Entity.Relocate(FloorAt(walk, 8).Position, Vector2.down);
        Click(walk);
        PlayerTurn();
        Assert.True(rat.Mesh.activeSelf);
        Assert.Equal(1, start.Distance(Player.ActualPositionCell));

        // With shift held during the click, the three-step walk runs to its end even though the
        // rat stays in view.
        Input.HoldKey(KeyCode.LeftShift, true);
        var target = FloorAt(Player.ActualPositionCell, 3);
        Click(target);
        Input.HoldKey(KeyCode.LeftShift, false);
        PlayerTurn();
        Assert.Same(target, Player.ActualPositionCell);

        // Clicks the blocked cell nearest the target; one frame is enough for the log line.
        Click(Cells.Where(c => c.IsBlocked).OrderBy(c => c.Distance(target)).First());
        Assert.Contains(m_log, l => l.Contains("Cell is blocked"));
    }

    [Fact]
    public void SpaceWaitsAndEscapeCancelsTheWalk()
    {
        Start();
        var time = Player.ActionTime;
        Input.PressKey(KeyCode.Space);
        PlayerTurn();
        // A wait costs 10 action time units.
        Assert.Equal(time + 10, Player.ActionTime);

        var start = L.PlayerEntity.Position;
        Click(FloorAt(Player.ActualPositionCell, 4));
        Input.PressKey(KeyCode.Escape);
        Host.Frames(1);
        Assert.Contains(m_log, l => l.Contains("Canceled their action"));
        PlayerTurn();
        // Escape stops the walk after its first step, so the player ends exactly one unit from
        // where it began, checked to three decimal places.
        Assert.Equal(1, (L.PlayerEntity.Position - start).magnitude, 3);

        // An ability confirmed during a step and canceled before the step ends is dropped without a fault.
        Click(FloorAt(Player.ActualPositionCell, 4));
        Host.Frames(1);
        // Host.Output returns the text written while the action runs; the check is that no
        // exception text appears in it.
        string output = Host.Output(() =>
        {
            Input.PressKey(KeyCode.Alpha1);
            Host.Frames(1);
            Click(Player.ActualPositionCell);
            Input.PressKey(KeyCode.Escape);
            PlayerTurn();
        });
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void SightHidesUnseenCellsAndMonstersAndShowsThemWhenSeen()
    {
        Start(alone: false);
        // First throws if every monster starts out visible.
        var hidden = Monsters.First(m => !m.Mesh.activeSelf);
        Assert.True(Player.ActualPositionCell.CellGameObject.activeSelf);
        Assert.False(hidden.ActualPositionCell.CellGameObject.activeSelf);
        foreach (var m in Monsters) TurnDirector.Instance.UnregisterActor(m);
        // The player is moved two cells from the hidden monster's cell. The wait that follows
        // gives a new turn, after which both that cell and the monster must be shown.
        L.PlayerEntity.Relocate(FloorAt(hidden.ActualPositionCell, 2).Position, Vector2.up);
        Input.PressKey(KeyCode.Space);
        PlayerTurn();
        Assert.True(hidden.Mesh.activeSelf);
        Assert.True(hidden.ActualPositionCell.CellGameObject.activeSelf);
    }

    [Fact]
    public void MonstersWalkAndABeaconMakesThemHunt()
    {
        Host.Start(Game.ExplorationScene);
        // Without the player in the turn order the monsters see no enemy and act turn after turn.
        TurnDirector.Instance.UnregisterActor(Player);
        var rat = Monsters[0];
        var others = Monsters.Skip(1).ToDictionary(m => m, m => m.Entity.Position);
        var beacon = FloorAt(rat.ActualPositionCell, 6);
        ((MonsterController)rat.Controller).Ping(beacon, r => { });
        // Allows up to 240 frames for the rat to reach the beacon.
        for (int i = 0; i < 240 && rat.ActualPositionCell != beacon; i++) Host.Frames(1);
        Assert.Same(beacon, rat.ActualPositionCell);
        Assert.Contains(others, m => m.Key.Entity.Position != m.Value);

        // A roamer walled in after a step finds no way on: it sleeps, and does not try its last step again.
        var roamer = others.Keys.First(m => m.Entity.Position != others[m]);
        var at = roamer.Entity.Position;
        for (int i = 0; i < 600 && roamer.Entity.Position == at; i++) Host.Frames(1);
        foreach (var d in new[] { Vector2Int.up, Vector2Int.down, Vector2Int.left, Vector2Int.right }) L.Map.GetCell(roamer.Entity.Position + d).IsBlocked = true;
        var times = new List<ulong> { roamer.ActionTime };
        for (int i = 0; i < 600 && times.Count < 5; i++)
        {
            Host.Frames(1);
            // Each change in the roamer's action time is recorded, up to five values in all.
            if (roamer.ActionTime != times[^1]) times.Add(roamer.ActionTime);
        }
        // Gaps are checked from the second recorded value on, so the change from the starting
        // value is not tested. Every later gap must be at least 10.
        Assert.All(times.Skip(1).Zip(times.Skip(2)), t => Assert.True(t.Second - t.First >= 10));
    }

    [Fact]
    public void MonsterInSightHuntsThePlayer()
    {
        Start(alone: false);
        var hunter = Monsters[0];
        foreach (var m in Monsters.Skip(1)) TurnDirector.Instance.UnregisterActor(m);
        hunter.Entity.Relocate(FloorAt(Player.ActualPositionCell, 4).Position, Vector2.down);
        // The overlay sets are counted before the monster hunts, so its drawn path may add at most
        // one.
        int sets = SceneObjects().Count(o => o.name == "OverlayTileSet");
        for (int i = 0; i < 3; i++)
        {
            Input.PressKey(KeyCode.Space);
            PlayerTurn();
        }
        Assert.Equal(1, hunter.ActualPositionCell.Distance(Player.ActualPositionCell));
        // Its path, found anew each turn, is drawn in one overlay set.
        Assert.InRange(SceneObjects().Count(o => o.name == "OverlayTileSet"), sets, sets + 1);
        // An actor with no entity among the turns is passed over by the monster's sense and the player's.
        var stray = new GameObject("Stray");
        stray.SetActive(false);
        TurnDirector.Instance.RegisterActor(stray.AddComponent<Actor>());
        // Built with range 20 and updated from the hunter's cell.
        var sense = new Senses.Sense(hunter.Entity, 20);
        sense.Update(hunter.ActualPositionCell);
        Assert.Equal(new[] { Player }, sense.EnemyActors);
        // The line of sight is computed from the player's grid position with range 50, then given
        // to the player's sense, which is updated with null.
        var sight = new FogOfWar(L.Map.Cells, 50);
        sight.CalculateLos(Player.ActualPositionCell.Position.x, Player.ActualPositionCell.Position.y);
        var seen = new Senses.FOWSense(sight, Player.Entity);
        seen.Update(null);
        Assert.Equal(new[] { hunter }, seen.EnemyActors);
    }

    [Fact]
    public void RightClickMenuLooksAndInteracts()
    {
        Start(level: "Cellars");
        // Off the map there is no cursor square and no menu.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(-5, 0, -5)));
        Input.ClickMouse(1);
        Host.Frames(1);
        Assert.Null(GameObject.Find("OverlayTile -1,-1"));
        Assert.False(VelmeLio.ContextMenu.ContextMenu.IsActive);
        // The Cellars level must hold exactly one interactable cell, the chest.
        Cell chest = Cells.Single(c => c.IsInteractable);
        L.PlayerEntity.Relocate(FloorAt(chest, 1).Position, Vector2.up);
        // The clay count is read before Interact, which must add 4 and leave the chest no longer
        // interactable.
        int clay = Game.Instance.Player.InventoryManager.GetResource("resource/clay");
        Click(chest, 1);
        EventSystem.Click(EventSystem.FindByName("Look"));
        Assert.Contains(m_log, l => l.Contains("You see: loot"));
        Click(chest, 1);
        EventSystem.Click(EventSystem.FindByName("Interact"));
        Assert.Equal(clay + 4, Game.Instance.Player.InventoryManager.GetResource("resource/clay"));
        Assert.False(chest.IsInteractable);
    }

    [Fact]
    public void ExitsLeadToTheNextLevelThenBackToTheNode()
    {
        Host.Start("worldmap");
        // Clicks world point (14,10) on the world map and allows three seconds before pressing the
        // Explore button.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(14, 10, 0)));
        Input.ClickMouse(0);
        Host.Seconds(3);
        EventSystem.Click(EventSystem.FindByName("Explore"));
        PlayerTurn();
        var monsters = Monsters;
        // The monsters are copied to a local before they are unregistered, so they can still be
        // reached later.
        foreach (var m in monsters) TurnDirector.Instance.UnregisterActor(m);
        var first = L.Map;
        // Developer mode's F11 draws the line of sight over every cell of the level shown, here and past the exit.
        void Sight()
        {
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(Player.ActualPositionCell.WorldPosition));
            Input.PressKey(KeyCode.F11);
            Host.Frames(2);
            // Passes if some overlay set has exactly one active child per cell of the current map.
            Assert.Contains(L.Map.Size.x * L.Map.Size.y, Object.FindObjectsOfType<Transform>().Where(t => t.name == "OverlayTileSet").Select(t => t.Cast<Transform>().Count(c => c.gameObject.activeSelf)));
        }
        Game.DeveloperMode = true;
        Sight();
        // The ruins' cells, overlay sets, a snare laid there, an unlooted corpse's sparkle and their monsters' labels go with them.
        Resources.Load<AbilityData>("Data/Abilities/Snare").GetAction(Player, FloorAt(Player.ActualPositionCell, 2)).Execute();
        monsters[0].Entity.AddDamage(monsters[0].Entity.Characteristics.GetAttribute("attribute/health").Value.Integer);
        Host.Seconds(2);
        var ruins = SceneObjects().Where(o => o.name.StartsWith("Cell_") || o.name == "OverlayTileSet" || o.name == "Snare(Clone)" || o.name == "LootParticles(Clone)")
            .Concat(monsters.SelectMany(m => m.GetComponents<TextInfoPrinter>()).Select(p => (GameObject)Host.Get(p, "m_printer"))).ToList();
        Assert.Contains(ruins, o => o.name == "OverlayTileSet");
        Assert.Contains(ruins, o => o.name == "Snare(Clone)");
        Assert.Contains(ruins, o => o.name == "LootParticles(Clone)");
        Assert.DoesNotContain(ruins, o => o == null);
        L.PlayerEntity.Relocate(FloorAt(ExitCell, 1).Position, Vector2.up);
        Click(ExitCell);
        PlayerTurn();
        Assert.NotSame(first, L.Map);
        // Uses the engine's Object equality, under which a destroyed object compares equal to
        // null. Every collected object must be gone once the new level is loaded.
        Assert.All(ruins, o => Assert.True(o == null));
        // The number of cell objects must match the new map exactly, so none remain from the
        // previous level.
        Assert.Equal(L.Map.Cells.Length, SceneObjects().Count(o => o.name.StartsWith("Cell_")));
        // Resources loads each path only once, so the same parameters instance is returned here as
        // the one the level holds.
        Assert.Same(Resources.Load<LevelParameters>("Data/Levels/Cellars"), L.Parameters);
        Assert.Same(L.PlayerEntity, Player.ActualPositionCell.Entity);
        // Sight starts from the new spawn.
        Assert.True(Player.ActualPositionCell.CellGameObject.activeSelf);
        Sight();

        foreach (var m in Monsters) TurnDirector.Instance.UnregisterActor(m);
        L.PlayerEntity.Relocate(FloorAt(ExitCell, 1).Position, Vector2.up);
        Click(ExitCell);
        Host.Frames(3);
        Assert.Equal("worldmap", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName(Game.ExplorationScene).isLoaded);
        // Back on the world map, the marker must stand at the node clicked earlier, (14,10).
        Assert.Equal(new Vector2(14, 10), (Vector2)Object.FindObjectOfType<VelmeLio.TravelGame.Scripts.PlayerMarker>().transform.position);

        // Explored again, only the new level's player takes the keys and the damage.
        EventSystem.Click(EventSystem.FindByName("Explore"));
        PlayerTurn();
        CombatLog.Instance.AddTextChangeListener(null, m_log.Add);
        Input.PressKey(KeyCode.Escape);
        Host.Frames(1);
        L.PlayerEntity.AddDamage(1);
        // Exactly two cancel lines are expected from one Escape and one damage. Any more would
        // mean a player from an earlier level also responded.
        Assert.Equal(2, m_log.Count(l => l.Contains("Canceled their action")));
    }
}
