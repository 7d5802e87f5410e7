/*
 * Plays the game through its scenes: starting a new game through the character-creation narrative,
 * travelling on the world map at a cost in time and food, starving, clearing fog, and entering
 * nodes for narratives or exploration. Helpers turn map coordinates into mouse clicks, click UI
 * objects by name, and read narrative options, fog pixels and node visibility.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using VelmeLio;
using VelmeLio.Inventory;
using VelmeLio.Narrative;
using VelmeLio.TravelGame.Scripts;
using Xunit;

/// <summary>Character creation, narrative encounters and the world map.</summary>
public class WorldMapTests
{
    /// <summary>
    /// Both helpers read the current player's inventory on every call, so they follow the new
    /// player after a new game.
    /// </summary>
    private static InventoryManager Inventory => Game.Instance.Player.InventoryManager;

    private static int Amount(string id) => Inventory.GetResource(id);

    /// <summary>A left click on world point (x, y) of the map, then the seconds the marker may walk.</summary>
    private static void Walk(float x, float y, float seconds)
    {
        // The world point is converted to screen coordinates through the main camera, so the click
        // lands on that spot of the map.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f)));
        Input.ClickMouse(0);
        Host.Seconds(seconds);
    }

    /// <summary>The pointer moves onto the object, clicks and leaves; then a frame runs.</summary>
    private static void Ui(GameObject go)
    {
        // Fails the test at once if Host.Ui returns false.
        Assert.True(Host.Ui(go));
        Host.Frames(1);
    }

    private static NarrativeEncounterPanel Panel => Object.FindObjectOfType<NarrativeEncounterPanel>();

    /// <summary>
    /// Parsed text drops rich-text tags, so labels compare as plain text, with any cost line after
    /// a newline.
    /// </summary>
    private static string[] Options => Panel.ButtonContainer.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.GetParsedText()).ToArray();

    /// <summary>Clicks the shown option whose label starts with the text.</summary>
    private static void Choose(string text)
    {
        // Matches the start of the raw label text and clicks the label's parent, the button. The
        // first match wins.
        Ui(Panel.ButtonContainer.GetComponentsInChildren<TextMeshProUGUI>().First(t => t.text.StartsWith(text)).transform.parent.gameObject);
    }

    private static Color Fog(int x, int y)
    {
        // Samples the fog texture at twice the map coordinate, so one map unit spans two texture
        // pixels.
        return Object.FindObjectOfType<DiscoverTexture>().GetComponent<SpriteRenderer>().sprite.texture.GetPixel(x * 2, y * 2);
    }

    private static string HeadsUpText => Object.FindObjectOfType<HeadsUp>().text.text;

    /// <summary>
    /// GameObject.Find sees only active objects, so a removed or inactive node gives null.
    /// </summary>
    private static GameObject Node(string name) => GameObject.Find(name);

    private static bool Shown(string node) => Node(node).GetComponent<SpriteRenderer>().enabled;

    [Fact]
    public void NewGameCreatesTheCharacterChosenInTheNarrative()
    {
        Host.Start(Game.MainMenuScene);
        Host.Seconds(1f);
        Ui(EventSystem.FindByName("New Game"));
        Host.Seconds(1.5f);
        Assert.Equal(NarrativeManager.FullscreenScene, SceneManager.GetActiveScene().name);
        Assert.StartsWith("You wake on a cold shore", Panel.descriptionTextRight_.text);
        Assert.Equal(new[] { "A brute, strong of arm", "A hunter, quick of eye", "A mage, sharp of mind" }, Options);
        // X goes back to the main menu, and the choice made before it doesn't count.
        Choose("A brute");
        Ui(Panel.cornerXCancel_.gameObject);
        Host.Seconds(1f);
        Assert.Equal(Game.MainMenuScene, SceneManager.GetActiveScene().name);
        Ui(EventSystem.FindByName("New Game"));
        Host.Seconds(1.5f);

        Choose("A hunter");
        Assert.Equal("You are the hunter. No track in the land escapes your eye.", Panel.descriptionTextRight_.text);
        Choose("Set out");
        Host.Frames(2);
        Assert.Equal("worldmap", SceneManager.GetActiveScene().name);
        // Choosing the hunter sets the player's name and the Keen trait, and the starting food and
        // clay are there on arrival.
        Assert.Equal("Hunter", Game.Instance.Player.HumanEntity.Name);
        Assert.True(Game.Instance.Player.HumanEntity.Characteristics.HasTrait("Keen"));
        Assert.Equal(10, Amount("resource/food"));
        Assert.Equal(5, Amount("resource/clay"));
        // The UI that the full-screen narrative hid is back.
        Assert.True(Object.FindObjectOfType<HeadsUp>().GetComponentInParent<Canvas>().enabled);

        // After a game over the next run's choice stands: the narratives of the first run don't count.
        Game.Instance.GameOver(Game.GameOverCause.Starvation);
        Host.Seconds(1f);
        Ui(EventSystem.FindByName("New Game"));
        Host.Seconds(1.5f);
        Choose("A mage");
        Choose("Set out");
        Host.Frames(2);
        // The second run's choice gives Mage, and food starts again at 10, so the first run's
        // inventory isn't carried over.
        Assert.Equal("Mage", Game.Instance.Player.HumanEntity.Name);
        Assert.Equal(10, Amount("resource/food"));
    }

    [Fact]
    public void WithoutAChoiceTheScenesTemplateAndTheStartingRewardsAreUsed()
    {
        Host.Start("worldmap");
        Assert.Equal("Brute", Game.Instance.Player.HumanEntity.Name);
        Assert.Equal(10, Amount("resource/food"));
        Assert.Equal(5, Amount("resource/clay"));
    }

    [Fact]
    public void TravelMovesTheMarkerSpendingTimeAndFood()
    {
        Host.Start("worldmap");
        var marker = Object.FindObjectOfType<PlayerMarker>().transform;
        var date = GameObject.Find("Date").GetComponent<TextMeshProUGUI>();
        Assert.Equal("3283/04/07 00:00:00", date.text);

        Walk(2f, 10f, 1f);
        // A click at (2, 10) leaves the marker at its start, (10, 10).
        Assert.Equal(new Vector3(10f, 10f), (Vector3)(Vector2)marker.position);

        Walk(20f, 10f, 1f);
        // The marker covers about 2 units a second: one second after the click it is between 11.5
        // and 12.5, and it reaches (20, 10) within 5 more seconds.
        Assert.InRange(marker.position.x, 11.5f, 12.5f);
        Host.Seconds(5f);
        Assert.Equal(new Vector2(20f, 10f), (Vector2)marker.position);
        // 10 units of 10 mi at 1.25 mph: 80 hours, and a few seconds spent standing.
        Assert.StartsWith("3283/04/10 08:00", date.text);
        // The trip uses 3 of the 10 starting food.
        Assert.Equal(7, Amount("resource/food"));
        // DistanceString scales by the map unit: 3.4 units × 10 mi = 34 mi.
        Assert.Equal("34 mi", Game.Instance.World.MapUnit.DistanceString(3.4f));
    }

    [Fact]
    public void WithoutFoodThePlayerStarvesAndTheGameEnds()
    {
        Host.Start("worldmap");
        var food = ResourceData.Loader.Instance.GetData("resource/food");
        // All 10 starting food is used up and starvation damage is raised to 100, so the starving
        // marker dies during the loop below.
        Inventory.ConsumeResource(food, 10);
        var marker = Object.FindObjectOfType<PlayerMarker>();
        marker.StarvationDamage = 100f;

        Walk(20f, 10f, 0f);
        // The loop runs at most 600 frames and stops once the player is dead, so the test ends
        // even if death never comes.
        for (int i = 0; i < 600 && !Game.Instance.Player.HumanEntity.HasStatus(VelmeLio.Entity.EntityStatus.Dead); i++)
        {
            Host.Frames(1);
        }

        Assert.True(Game.Instance.Player.HumanEntity.HasStatus(VelmeLio.Entity.EntityStatus.Dead));
        Assert.Contains("Game over: you starved to death.", HeadsUpText);
        // At death the marker's particle system stops looping, and one frame later the main menu
        // is the active scene.
        Assert.False(marker.GetComponentInChildren<ParticleSystem>().main.loop);
        Host.Frames(1);
        Assert.Equal(Game.MainMenuScene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ExploringRevealsSectorsAndNodesAndSurvivesAReload()
    {
        Host.Start("worldmap");
        Host.Frames(1);
        // At the start the player's cell (10, 10) is clear with alpha 0, its neighbour has 0.25,
        // and (14, 10) is fully fogged.
        Assert.Equal(0f, Fog(10, 10).a);
        Assert.Equal(0.25f, Fog(11, 10).a);
        Assert.Equal(1f, Fog(14, 10).a);
        Assert.False(Shown("Ruins"));

        Walk(13f, 10f, 2f);
        Assert.True(Shown("Ruins"));
        Assert.Equal(0.25f, Fog(14, 10).a);
        Assert.False(Shown("Village"));

        Game.Instance.SetMainScene(NarrativeManager.FullscreenScene);
        Host.Frames(1);
        // Leaving for the narrative scene and coming back rebuilds the map, and the checks below
        // show that fog and node state carry across it.
        Game.Instance.SetMainScene("worldmap");
        Host.Frames(2);
        Assert.Equal(0f, Fog(13, 10).a);
        Assert.Equal(0.25f, Fog(14, 10).a);
        Assert.True(Shown("Ruins"));
        Assert.False(Shown("Village"));
    }

    [Fact]
    public void AnEncounterFitsThePlayerAndChargesItsChoiceOnce()
    {
        Host.Start("worldmap");
        Walk(10f, 14f, 3f);
        Ui(EventSystem.FindByName("Enter"));
        string text = Panel.descriptionTextRight_.text;
        // The description is filled in for this player. It names Brute and keeps the Tough
        // passage, while the Keen, Trusted and Camp visited passages are left out.
        Assert.StartsWith("Villagers watched Brute walk in from the road. He set down his pack, and they asked him for news.", text);
        Assert.Contains("[Tough] The smith", text);
        Assert.DoesNotContain("[Keen]", text);
        Assert.DoesNotContain("[Trusted]", text);
        Assert.DoesNotContain("[Camp visited]", text);
        // The trade shows its cost of 3 clay on a second line, and nothing is charged before it is
        // chosen.
        Assert.Equal(new[] { "Trade clay for food\n3 clay", "Clear the rats from the cellars", "Leave" }, Options);
        Assert.Equal(5, Amount("resource/clay"));

        int food = Amount("resource/food");
        // The example's `ui` finds the two-line choice by its first line.
        Ui(EventSystem.FindByName("Trade clay for food"));
        Assert.Equal("A fair trade", Panel.titleText_.text);
        Assert.Equal(2, Amount("resource/clay"));
        // Trading charges 3 clay (5 → 2) and gives 5 food and 1 trust.
        Assert.Equal(food + 5, Amount("resource/food"));
        Assert.Equal(1, Amount("resource/trust"));
        Choose("Leave");
        Assert.Equal(0f, Panel.canvasGroup_.alpha);
        Assert.Equal(VelmeLio.Scripts.GeneralInput.Mode.Game, VelmeLio.Scripts.GeneralInput.InputMode);

        // Once Camp is marked complete, the Trusted and Camp visited passages appear, and the
        // trade already taken is no longer offered.
        NarrativeManager.instance_.completeNarrative(Resources.Load<NarrativeData>("NarrativeData/Nodes/Camp"));
        Ui(EventSystem.FindByName("Enter"));
        Assert.Contains("[Trusted]", Panel.descriptionTextRight_.text);
        Assert.Contains("[Camp visited]", Panel.descriptionTextRight_.text);
        Assert.Equal(new[] { "Clear the rats from the cellars", "Leave" }, Options);
        int cancels = 0;
        Panel.onClickCancel.AddListener(() => cancels++);
        // The corner X fires onClickCancel once, hides the panel and clears the narrative data,
        // but the Village node stays.
        Ui(Panel.cornerXCancel_.gameObject);
        Assert.Equal(1, cancels);
        Assert.Equal(0f, Panel.canvasGroup_.alpha);
        Assert.Null(NarrativeManager.instance_.narrativeData);
        Assert.True(Node("Village").activeSelf);

        Ui(EventSystem.FindByName("Enter"));
        Choose("Clear the rats");
        Assert.Equal(Game.ExplorationScene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NodesOfferScoutAndExplore()
    {
        Host.Start("worldmap");
        // The exploration scene is registered with an empty setup action, because Explore later
        // switches to it.
        SceneManager.RegisterScene(Game.ExplorationScene, () => { });
        Walk(14f, 10f, 3f);
        var menu = Object.FindObjectOfType<VelmeLio.ContextMenu.ContextMenu>();
        Assert.Equal("Ruins", menu.Title);
        // Reaching the Ruins opens a context menu titled with the node's name.
        Assert.Equal(new[] { "Scout", "Explore" }, menu.Items);
        var ruins = Node("Ruins").GetComponent<NodeObject>().Node;
        Assert.Equal(World.Node.Type.Ambush, ruins.NodeType);

        Ui(EventSystem.FindByName("Scout"));
        Assert.Contains("Broken walls on a hill", HeadsUpText);

        Ui(EventSystem.FindByName("Explore"));
        Assert.Same(ruins, Game.Instance.World.PlayerNode);
        // Explore sets the player's node and a pending level, and the scene switches on the next
        // frame.
        Assert.True(Game.Instance.HasPendingLevel);
        Host.Frames(1);
        Assert.Equal(Game.ExplorationScene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EnteringANodeRunsItsNarrativeAndClearsTheNode()
    {
        Host.Start("worldmap");
        Walk(16f, 16f, 5f);
        Ui(EventSystem.FindByName("Enter"));
        Host.Frames(1);
        Assert.Equal(NarrativeManager.FullscreenScene, SceneManager.GetActiveScene().name);
        Assert.Equal("The old camp", Panel.titleText_.text);

        Choose("Rest a while");
        Host.Frames(2);
        Assert.Equal("worldmap", SceneManager.GetActiveScene().name);
        Assert.True(NarrativeManager.instance_.narrativeIsComplete("Camp"));
        // After the camp's narrative, that narrative is marked done and its node is gone from the
        // map, while other nodes stay and the marker remains where it entered.
        Assert.Null(Node("Camp"));
        Assert.NotNull(Node("Ruins"));
        Assert.Equal(new Vector2(16f, 16f), (Vector2)Object.FindObjectOfType<PlayerMarker>().transform.position);
    }
}
