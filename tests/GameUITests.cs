/*
 * Loads the shared UI scene and drives its panels as the game does: by creating the player,
 * changing its damage, traits and resources, pressing keys and clicking named objects. It then
 * reads back the TextMeshPro texts the panels show. Find resolves "name/child path" and Texts
 * collects the texts below that object in hierarchy order, so the assertions depend on layout
 * order. Icon builds the sprite markup of value-and-icon rows. The later tests use Explore to put
 * the player in an exploration level with a rat beside it, and call ExplorationTests' helpers for
 * clicks and turns.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using VelmeLio;
using VelmeLio.Combat;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.ExplorationGame.Scripts.Effects;
using VelmeLio.ExplorationGame.Scripts.UI;
using VelmeLio.Inventory;
using VelmeLio.Journal;
using VelmeLio.Narrative;
using VelmeLio.UINew;
using Xunit;

/// <summary>The shared UI scene's panels, driven as the game drives them.</summary>
public class GameUITests
{
    static BaseEntity CreatePlayer()
    {
        // The brute template asset is loaded here by its path, whereas Explore goes through the
        // template loader.
        return Game.Instance.Player.CreateCharacter(Resources.Load<CharacterTemplate>("Data/Characters/BruteTemplate"));
    }

    static void Add(string resource, int amount)
    {
        // A negative amount takes the resource away, which the slot test relies on.
        Game.Instance.Player.InventoryManager.AddResource(ResourceData.Loader.Instance.GetData(resource), amount);
    }

    /// <summary>The object at "name/path below it".</summary>
    static GameObject Find(string path)
    {
        // Splits at the first slash only. The head is found by name and the rest is a path for
        // Transform.Find below it; with no slash, the named object itself is returned.
        string[] parts = path.Split('/', 2);
        GameObject go = EventSystem.FindByName(parts[0]);
        return parts.Length > 1 ? go.transform.Find(parts[1]).gameObject : go;
    }

    /// <summary>The texts shown under that object, in hierarchy order.</summary>
    static string[] Texts(string path)
    {
        // Without includeInactive, texts on inactive children are left out, so hidden rows don't
        // show up here.
        return Find(path).GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();
    }

    static string Icon(string value, string icon)
    {
        // For example, Icon("20", "icon_fighting") gives 20 followed by the icon_fighting sprite
        // tag with tint 1.
        return value + " <sprite name=\"" + icon + "\" tint=\"1\">";
    }

    [Fact]
    public void HudIsBuiltWhenThePlayerIsCreatedAndFollowsItsChanges()
    {
        Host.Start(Scenes.GameUI);
        // Loaded again before the player exists: only the live HUD and menu build for it.
        SceneManagerLoad(Scenes.GameUI);
        BaseEntity player = CreatePlayer();
        Host.Frames(1);
        Assert.Equal("Brute", Texts("Info/Name")[0]);
        Assert.Equal(9, Texts("CharacterStats/Attributes").Length);
        Assert.Equal(Icon("20", "icon_fighting"), Texts("CharacterStats/Attributes")[0]);
        Assert.Equal(new[] { Icon("6", "icon_armor"), Icon("0", "icon_clay"), Icon("0", "icon_trust") }, Texts("CharacterStats/Status"));
        // A trait row shows its icon with an empty value.
        Assert.Equal(new[] { Icon("", "icon_trait_tough") }, Texts("CharacterStats/Traits"));

        player.AddDamage(4);
        Add("resource/clay", 3);
        player.Characteristics.SetTrait("Brawler", true);
        Host.Frames(1);
        // Four damage leaves 40 health showing, so the brute starts with 44.
        Assert.Equal(Icon("40", "icon_health"), Texts("CharacterStats/Health")[0]);
        Assert.Equal(Icon("3", "icon_clay"), Texts("CharacterStats/Status")[1]);
        Assert.Equal(2, Texts("CharacterStats/Traits").Length);
        // The Brawler trait raises fighting from 20 to 32 on the HUD.
        Assert.Equal(Icon("32", "icon_fighting"), Texts("CharacterStats/Attributes")[0]);
        // Passing true includes inactive pages, so the Traits page is searched even while it is
        // hidden.
        Assert.Contains("Brawler", Find("StatsMenu/Pages/Traits").GetComponentsInChildren<CalviLix.UI.KeyValueElement>(true).Select(k => k.Key));

        // Loaded again with the player: the old HUD and menu leave its events and build nothing more.
        Attribute fighting = player.Characteristics.GetAttribute("attribute/fighting");
        // Host.Get reads the attribute's OnDataChanged delegate by name, and its invocation list
        // counts the subscribers before the reload.
        int listeners = ((System.Delegate)Host.Get(fighting, "OnDataChanged")).GetInvocationList().Length;
        SceneManagerLoad(Scenes.GameUI);
        player.AddDamage(1);
        Add("resource/trust", 1);
        player.Characteristics.SetTrait("Brawler", false);
        // The count is the same after the reload and the changes, so the destroyed HUD and menu
        // left the event and the new ones added no extra subscribers.
        Assert.Equal(listeners, ((System.Delegate)Host.Get(fighting, "OnDataChanged")).GetInvocationList().Length);
        // Every value-icon and key-value element in the scene sits under the one CharacterStats
        // and StatsMenu, so no stray copy was built.
        Assert.Equal(Object.FindObjectsOfType<ValueIconUIElement>().Length + Object.FindObjectsOfType<CalviLix.UI.KeyValueElement>().Length,
            Find("CharacterStats").GetComponentsInChildren<ValueIconUIElement>().Length + Find("StatsMenu").GetComponentsInChildren<CalviLix.UI.KeyValueElement>().Length);
    }

    [Fact]
    public void StatsMenuShowsItsPagesInOrderAndTrustFollowsItsResource()
    {
        Host.Start();
        BaseEntity player = CreatePlayer();
        SceneManagerLoad(Scenes.GameUI);
        GameObject pages = Find("StatsMenu/Pages");
        Assert.Equal(new[] { "Status", "Attributes", "Traits", "Abilities" }, pages.transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal("Status", Texts("StatsMenu/Title")[0]);
        string[] status = Texts("StatsMenu/Pages/Status");
        // The trust value is the text right after its label.
        int trust = System.Array.IndexOf(status, "Trust");
        Assert.Equal("0", status[trust + 1]);

        Add("resource/trust", 2);
        Assert.Equal("2", Texts("StatsMenu/Pages/Status")[trust + 1]);
        // Next turns the menu to the following page in the listed order.
        EventSystem.Click(EventSystem.FindByName("Next"));
        Assert.Equal("Attributes", Texts("StatsMenu/Title")[0]);
        player.Characteristics.SetTrait("Brawler", true);
        Assert.Equal(new[] { "Fighting", "32" }, Texts("StatsMenu/Pages/Attributes").Skip(2).Take(2));

        // The HUD's portrait hides the menu, and a second click shows it again.
        var menu = Find("StatsMenu").GetComponent<CanvasGroup>();
        // The portrait click fades the menu out over time, and one second lets the fade finish.
        Host.Ui(Find("Portrait"));
        Host.Seconds(1f);
        Assert.Equal(0f, menu.alpha);
        Host.Ui(Find("Portrait"));
        Host.Seconds(1f);
        Assert.Equal(1f, menu.alpha);
    }

    [Fact]
    public void StatsMenuRebuiltStatusPageLeavesItsRemovedTrustRowAlone()
    {
        Host.Start(Scenes.GameUI);
        BaseEntity player = CreatePlayer();
        Host.Frames(1);
        // The sixth text on the status page is kept aside before the page is rebuilt.
        TextMeshProUGUI oldTrust = Find("StatsMenu/Pages/Status").GetComponentsInChildren<TextMeshProUGUI>()[5];
        player.AddDamage(1);
        // The damage rebuilds the status page within a frame, which replaces the row held above.
        Host.Frames(1);
        Add("resource/trust", 4);
        // The replaced row stays at 0 while the new row shows 4, so an update doesn't reach a row
        // that has been removed.
        Assert.Equal("0", oldTrust.text);
        Assert.Equal("4", Texts("StatsMenu/Pages/Status")[5]);
    }

    [Fact]
    public void InventoriesListTheResourcesFollowTheirAmountsAndShowTooltips()
    {
        Host.Start(Scenes.GameUI);
        Transform rows = Find("Inventory/List").transform;
        Assert.Equal(3, rows.childCount);
        // The list has three rows, and the first stays hidden until the Expand click.
        Assert.False(rows.GetChild(0).gameObject.activeSelf);
        EventSystem.Click(Find("Inventory/Expand"));
        Add("resource/clay", 3);
        Assert.Equal(new[] { "3", "0", "0" }, Texts("Inventory/List"));

        Host.Frames(1);
        // The newer inventory shows only the resources that are held, here just the clay.
        Assert.Equal(new[] { "3" }, Texts("NewInventory"));
        var slot = Find("NewInventory").GetComponentInChildren<VelmeLio.UINew.InventoryUIElement>();
        Assert.Equal("icon_clay", slot.Icon.name);
        Input.SetMousePosition(new Vector3(100, 100, 0));
        EventSystem.Enter(slot.gameObject);
        Host.Frames(1);
        Assert.Equal(new[] { "Living clay, the stuff golems are made of." }, Texts("Tooltip"));
        // The tooltip popup sits 10 pixels up and to the right of the mouse at (100, 100).
        Assert.Equal(new Vector3(110, 110, 0), Find("Tooltip/Popup").transform.position);
        EventSystem.Exit(slot.gameObject);
        Assert.Empty(Texts("Tooltip"));
    }

    [Fact]
    public void InventorySlotOfAnEmptiedResourceIsFreedForTheNextOne()
    {
        Host.Start(Scenes.GameUI);
        Add("resource/food", 10);
        Add("resource/clay", 3);
        Host.Frames(1);
        Assert.Equal(new[] { "10", "3" }, Texts("NewInventory"));
        // Removing all the clay frees its slot, which trust then takes, so the order is food
        // first, then trust.
        Add("resource/clay", -3);
        Add("resource/trust", 2);
        Host.Frames(1);
        Assert.Equal(new[] { "10", "2" }, Texts("NewInventory"));
        // Clay coming back gets a third slot, with no frame needed.
        Add("resource/clay", 1);
        Assert.Equal(new[] { "10", "2", "1" }, Texts("NewInventory"));
    }

    [Fact]
    public void JournalListsEntriesByTheirNarrativesFollowsTheStoryAndOpensOnItsMenuEvent()
    {
        Host.Start(Scenes.GameUI);
        Host.Frames(1);
        var journal = JournalManager.instance_.journal;
        // The manager's journal is the one placed in the UI scene, and it starts hidden at alpha
        // 0.
        Assert.Same(Find("prefab_Journal").GetComponent<Journal>(), journal);
        Assert.Equal(0f, journal.GetComponent<CanvasGroup>().alpha);
        Host.Ui(Find("JournalButton"));
        Assert.Equal(1f, journal.GetComponent<CanvasGroup>().alpha);
        // Before any story, the journal shows only the Journey heading and two empty texts.
        Assert.Equal(new[] { "Journey", "", "" }, Texts("prefab_Journal"));
        EventSystem.Click(Find("Journey"));
        // The Journey click and the second button click close the journal again before the
        // narratives run.
        Host.Ui(Find("JournalButton"));

        // The camp and the village's trade go by; opening the journal again shows their entries.
        foreach (string n in new[] { "Camp", "VillageTrade" })
        {
            NarrativeManager.instance_.StartNarrative(Resources.Load<NarrativeData>("NarrativeData/Nodes/" + n));
        }
        Host.Ui(Find("JournalButton"));
        // The two narratives add Elmbrook, marked complete, and the old camp under Journey, with
        // the group's description.
        Assert.Equal(new[] { "Journey", "[COMPLETE] Elmbrook", "The old camp", "Journey", "Places on the road." }, Texts("prefab_Journal"));
        EventSystem.Click(Find("[COMPLETE] Elmbrook"));
        Assert.Equal("Elmbrook", Texts("prefab_Journal/Title")[0]);
        Assert.Equal("The village by the road, where clay buys bread.", Texts("prefab_Journal/Content")[0]);
        Assert.Equal("journal_elmbrook", Find("prefab_Journal/Image").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // Clicking Journey again folds its entries away.
        EventSystem.Click(Find("Journey"));
        Assert.Equal(new[] { "Journey" }, Texts("prefab_Journal/Entries"));
        Host.Ui(Find("JournalButton"));
        Assert.Equal(0f, journal.GetComponent<CanvasGroup>().alpha);

        Host.Start();
        // After a plain restart, the manager's journal is a clone of the journal prefab.
        Assert.Equal("prefab_Journal(Clone)", JournalManager.instance_.journal.name);
    }

    [Fact]
    public void CombatLogReachesTheHeadsUpAndFloatingTextsFadeThenGoBackToThePool()
    {
        Host.Start(Scenes.GameUI);
        UnityEngine.SceneManagement.SceneManager.LoadScene("ui_fade", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        BaseEntity player = CreatePlayer();
        Host.Frames(2);
        // headsUp: true sends the damage line to the heads-up as well.
        player.AddDamage(3, headsUp: true);
        Assert.EndsWith("Brute takes 3 Physical damage", EventSystem.FindByName("HeadsUp").GetComponentInChildren<TMP_Text>().GetParsedText());
        // Past the 50th log line too, a new line comes after the heads-up's own lines.
        for (int i = 0; i < 50; i++) CombatLog.Log("line " + i);
        Game.DeveloperMode = true;
        CombatLog.Log("last");
        // The developer-mode notice is the heads-up's own line, and "last" comes after it even
        // past the 50 earlier lines.
        Assert.EndsWith("Developer mode Enabled\nlast", EventSystem.FindByName("HeadsUp").GetComponentInChildren<TMP_Text>().GetParsedText());

        CombatFeedback.PrintMiss(Vector3.zero);
        var text = Find("_canvas").GetComponentInChildren<FloatingText>();
        Assert.Equal("Miss!", text.GetComponentInChildren<TMP_Text>().GetParsedText());
        Host.Seconds(0.5f);
        // Half a second into the fade, the text's alpha is near half.
        Assert.InRange(text.GetComponentInChildren<TMP_Text>().color.a, 0.3f, 0.7f);
        Host.Seconds(0.6f);
        // About 1.1 seconds after it appeared, the text has been deactivated.
        Assert.False(text.gameObject.activeSelf);
        CombatFeedback.PrintHealDamage(2, Vector3.zero);
        // The next floating text reuses the same pooled object instead of making another.
        Assert.Same(text, Find("_canvas").GetComponentInChildren<FloatingText>());
    }

    [Fact]
    public void ContextMenuTesterOpensAtTheMouseOnTheGroundAndLogsTheChoice()
    {
        Host.Start(Scenes.ContextMenuTest);
        Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(2, 0, 3));
        Input.SetMousePosition(screen);
        // A right click at the ground point (2, 0, 3) opens the test menu, with its parent placed
        // at the mouse.
        Input.ClickMouse(1);
        Host.Frames(2);
        Assert.True(VelmeLio.ContextMenu.ContextMenu.IsActive);
        Assert.True(Vector2.Distance(screen, Find("TestMenu").transform.parent.position) < 0.01f);
        // Clicking the menu's second entry writes its choice out.
        Assert.Contains("test2 Clicked!", Host.Output(() => EventSystem.Click(Find("test2"))));
    }

    /// <summary>
    /// L and Me are read fresh on each use, so they follow whichever level a test started last.
    /// </summary>
    static Level L => Level.Instance;
    static Actor Me => L.PlayerEntity.Actor;

    /// <summary>The exploration level at the player's first turn (the template's character, made as the world map makes one,
    /// if given) with a rat beside the player; the other monsters, and the rat unless it acts, are out of the turn order.</summary>
    static Actor Explore(bool ratActs = false, string template = null)
    {
        // With a template, Host.Start is passed null, and the character and Ruins level are made
        // as the world map makes them; without one, the exploration scene is started directly.
        Host.Start(template == null ? Game.ExplorationScene : null);
        if (template != null)
        {
            Game.Instance.Player.CreateCharacter(CharacterTemplate.Loader.Instance.GetData(template));
            Game.Instance.LoadExplorationLevel(Resources.Load<LevelParameters>("Data/Levels/Ruins"));
        }
        ExplorationTests.PlayerTurn();
        Actor[] monsters = TurnDirector.Instance.GetActorsByFaction(Faction.MONSTER);
        // The first monster named Rat, which must exist.
        Actor rat = monsters.First(m => m.Entity.Name == "Rat");
        // Every monster leaves the turn order, except the rat when ratActs is set.
        foreach (var m in monsters) if (m != rat || !ratActs) TurnDirector.Instance.UnregisterActor(m);
        // The rat is moved onto a floor cell one step from the player, facing down.
        rat.Entity.Relocate(ExplorationTests.FloorAt(Me.ActualPositionCell, 1).Position, Vector2.down);
        return rat;
    }

    static void Point(Cell cell)
    {
        // Two frames after the mouse moves let the hover displays catch up.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(cell.WorldPosition));
        Host.Frames(2);
    }

    /// <summary>
    /// Every TextMeshPro text in the scene, wherever it sits.
    /// </summary>
    static string[] Shown => Object.FindObjectsOfType<TextMeshProUGUI>().Select(t => t.text).ToArray();

    [Fact]
    public void TargetingPanelShowsThePreparedAbilityAgainstTheTargetUnderTheCursor()
    {
        Actor rat = Explore();
        // The brute learns Hex and Empower (slots 3 and 4); its action bar takes them at its next turn.
        foreach (string a in new[] { "Hex", "Empower" }) L.PlayerEntity.Characteristics.AddAbility(Resources.Load<AbilityData>("Data/Abilities/" + a));
        // Passing a turn lets the action bar pick up the learned abilities at the player's next
        // turn.
        Input.PressKey(KeyCode.Space);
        ExplorationTests.PlayerTurn();
        Input.PressKey(KeyCode.Alpha1);
        Point(rat.ActualPositionCell);
        string[] ability = Texts("TargetingPanel/Ability");
        // Strike's name and cost come first, then its hit chance, its 2 to 6 physical damage and a
        // percentage row.
        Assert.Equal(new[] { "Strike", "", Icon("10", "IconAtlasUI2_9") }, ability.Take(3));
        Assert.Matches(@"^Hit \d+ %$", ability[3]);
        Assert.Equal(Icon("2-6", "icon_resistance_physical"), ability[4]);
        Assert.Matches(@"^\d+ % <sprite", ability[5]);
        string[] enemy = Texts("TargetingPanel/Enemy");
        Assert.Equal(new[] { "Rat", Icon("20", "icon_health"), "" }, enemy.Take(3));
        // Past its name and health the rat panel has four icon rows.
        Assert.Equal(4, enemy.Skip(3).Count(t => t.EndsWith("tint=\"1\">")));

        // A spell deals its own damage; an ability without damage takes the panel over too, and the spell's line goes.
        Input.PressKey(KeyCode.Alpha3);
        Host.Frames(1);
        ability = Texts("TargetingPanel/Ability");
        Assert.Equal("Hex", ability[0]);
        Assert.StartsWith("1-2 ", ability[4]);
        // Host.Get reads the drawn line's tiles by field name; Hex draws some, and switching to
        // Empower must clear them.
        var line = (System.Collections.IDictionary)Host.Get(Host.Get(Visualizer.Instance, "m_lineSet"), "m_tiles");
        Assert.NotEmpty(line);
        Input.PressKey(KeyCode.Alpha4);
        Host.Frames(1);
        Assert.Equal("Empower", Texts("TargetingPanel/Ability")[0]);
        Assert.Empty(line);

        Input.PressKey(KeyCode.Escape);
        Host.Frames(1);
        // Escape drops the prepared ability and hides the panel.
        Assert.False(TargetingPanel.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void DeveloperModeShowsLabelsOverlaysAndCellInfoAndTurnsOnItsDebugKeys()
    {
        // The rat stays in the turn order so that it has an AI status to show.
        Actor rat = Explore(ratActs: true);
        Point(rat.ActualPositionCell);
        Assert.DoesNotContain(Shown, t => t.StartsWith("Rat:"));
        // F12 turns developer mode on, and the hover then adds the rat's label and condition.
        Input.PressKey(KeyCode.F12);
        Point(rat.ActualPositionCell);
        Assert.EndsWith("Developer mode Enabled", Find("HeadsUp").GetComponentInChildren<TMP_Text>().GetParsedText());
        Assert.Contains(Shown, t => t.StartsWith("Rat:") && t.Contains("\nCondition: 100 %"));
        Assert.Contains(Shown, t => t.StartsWith("AI Status:"));
        Assert.Contains("You see Rat", Shown);

        Cell far = ExplorationTests.FloorAt(Me.ActualPositionCell, 3);
        Point(far);
        Input.PressKey(KeyCode.Space);
        ExplorationTests.PlayerTurn();
        Cell ratCell = rat.ActualPositionCell;
        // After a turn, an overlay tile named for the rat's cell position exists.
        Assert.NotNull(GameObject.Find("OverlayTile " + ratCell.Position.x + "," + ratCell.Position.y));
        Point(Me.ActualPositionCell);
        Input.PressKey(KeyCode.F11);
        Host.Frames(1);
        Point(far);
        Input.PressKey(KeyCode.F10);
        Host.Frames(1);
        // The path's set: its start, two steps and its end.
        Assert.Contains(4, Object.FindObjectsOfType<Transform>().Where(t => t.name == "OverlayTile " + far.Position.x + "," + far.Position.y)
            .Select(t => t.parent.Cast<Transform>().Count(c => c.gameObject.activeSelf)));
        Input.PressKey(KeyCode.F9);
        Host.Frames(1);
        // A block that scales an inner object grows that object, and only it.
        FogOfWarBlock block = Object.FindObjectsOfType<FogOfWarBlock>().First();
        Transform inner = new GameObject("inner").transform;
        inner.SetParent(block.transform, false);
        // Setting scaleObject makes the block scale only the inner object, by its size on y.
        block.scaleObject = inner;
        block.Visibility = FogOfWarBlock.State.FullVisible;
        Host.Seconds(1);
        Assert.Equal(new Vector3(1, block.size, 1), inner.localScale);
        Assert.Equal(Vector3.one, block.transform.localScale);
        // No path to a wall, and no sight from over no cell: neither throws.
        Point(ExplorationTests.Cells.First(c => c.IsBlocked));
        Input.PressKey(KeyCode.F10);
        Assert.DoesNotContain("Exception", Host.Output(() => Host.Frames(1)));
        // Near the screen's top-left corner the mouse is over no cell, and F11 must not throw
        // there.
        Input.SetMousePosition(new Vector3(0, 1079, 0));
        Input.PressKey(KeyCode.F11);
        Assert.DoesNotContain("Exception", Host.Output(() => Host.Frames(1)));

        // F12 again turns developer mode off, and the rat's label is no longer shown.
        Input.PressKey(KeyCode.F12);
        Point(rat.ActualPositionCell);
        Assert.EndsWith("Developer mode Disabled", Find("HeadsUp").GetComponentInChildren<TMP_Text>().GetParsedText());
        Assert.DoesNotContain(Shown, t => t.StartsWith("Rat:"));
    }

    [Fact]
    public void AchievementsCountHealsKillsAndLootAndTheGameOverShowsThem()
    {
        Actor rat = Explore(template: "MageTemplate");
        // Six damage, and the Mend on the player's own cell heals 5 of it, which the summary
        // reports.
        L.PlayerEntity.AddDamage(6);
        Input.PressKey(KeyCode.Alpha2);
        Host.Frames(1);
        ExplorationTests.Click(Me.ActualPositionCell);
        ExplorationTests.PlayerTurn();
        // The rat dies; two seconds later its corpse is looted through the context menu's Interact
        // entry.
        rat.Entity.AddDamage(100);
        Host.Seconds(2);
        ExplorationTests.Click(rat.ActualPositionCell, 1);
        EventSystem.Click(Find("Interact"));
        // The player's own death ends the run and is no kill.
        L.PlayerEntity.AddDamage(100);
        Host.Seconds(2);
        Assert.Equal(new[]
        {
            "Game over: you died in combat.",
            "You have healed yourself for 5 points during your quest.",
            "Yout have slain one monster in your short life.",
            "During your life you pillaged 1 corpses.",
        }, Object.FindObjectOfType<HeadsUp>().text.text.Split('\n'));
        // The next run counts anew.
        Host.Frames(2);
        // Two frames later the achievements are empty, so the next run starts its counts from
        // nothing.
        Assert.Empty(AchievementManager.Instance.GetAchievements());
    }

    [Fact]
    public void ActorEffectsAttachToTheMeshAndEndAndThePlayerIsOutlinedAndLit()
    {
        Explore();
        Outline outline = Me.GetComponentInChildren<Outline>();
        // The player is outlined, silhouette only, and its light's colour is one from the
        // colorizer's list.
        Assert.True(outline.enabled);
        Assert.Equal(Outline.Mode.SilhouetteOnly, outline.OutlineMode);
        Light light = Me.GetComponentInChildren<Light>();
        Assert.Contains(light.color, light.GetComponent<LightColorizer>().colorList);

        L.PlayerEntity.AddDamage(2);
        L.PlayerEntity.AddAffliction(new DamageOverTimeAffliction(L.PlayerEntity, 20, 1, DamageType.Burn));
        Host.Frames(1);
        // The HUD shows it: icon, magnitude and duration.
        Assert.Equal(new[] { "<sprite name=\"IconAtlasUI2_42\">", "1", "20" }, Texts("CharacterStats/Afflictions"));
        // Beside it a positive one: each magnitude in its theme's colour.
        L.PlayerEntity.AddAffliction(new BuffAffliction(L.PlayerEntity, new BuffAffliction.Params("Buff", 20, new TraitData[0])));
        Host.Frames(1);
        // The negative burn's magnitude takes the negative theme's colour, and the positive buff's
        // the positive theme's, in that order.
        Assert.Equal(new[] { Resources.Load<UIColorTheme>("Data/UI/NegativeEffect").primaryColor, Resources.Load<UIColorTheme>("Data/UI/PositiveEffect").primaryColor },
            Find("CharacterStats/Afflictions").GetComponentsInChildren<ColorSetter>().Select(s => s.GetComponent<TextMeshProUGUI>().color));
        var mesh = Me.transform.Find("mesh").GetComponent<SkinnedMeshRenderer>();
        var blood = Me.transform.Find("FXBloodSpray(Clone)").GetComponentInChildren<ParticleSystem>();
        var flames = Me.transform.Find("OnFlameEffect(Clone)").GetComponentInChildren<ParticleSystem>();
        // Blood and flame particles both emit from the actor's skinned mesh.
        Assert.All(new[] { blood, flames }, p => Assert.Same(mesh, p.shape.skinnedMeshRenderer));
        Assert.True(blood.isPlaying);
        // The blood spray stops after about a second.
        Host.Seconds(1.1f);
        Assert.False(blood.isPlaying);
        // Two passed turns and six seconds outlast the burn, and its flame effect goes.
        for (int i = 0; i < 2; i++)
        {
            Input.PressKey(KeyCode.Space);
            ExplorationTests.PlayerTurn();
        }
        Host.Seconds(6.1f);
        Assert.Null(Me.transform.Find("OnFlameEffect(Clone)"));
    }

    static void SceneManagerLoad(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        // Loading without additive mode replaces the open scenes, and two frames let the new scene
        // start up.
        Host.Frames(2);
    }
}
