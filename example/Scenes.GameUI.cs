// The game's shared UI scene (the HUD, stats menu, inventories, tooltip, targeting panel, journal and combat log on one
// canvas) and the context menu test scene.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VelmeLio.ContextMenu;
using VelmeLio.ExplorationGame.Scripts.UI;
using VelmeLio.Inventory;
using VelmeLio.Journal;
using VelmeLio.MainMenu;
using VelmeLio.UINew;

public static partial class Scenes
{
    public const string GameUI = "ui_game";
    public const string ContextMenuTest = "contextmenu_test";

    static readonly string[] GameUIViews =
    {
        "Prefabs/UI/CharacterStats", "Prefabs/UI/StatsMenu", "Prefabs/UI/Inventory", "Prefabs/UI/NewInventory",
        "Prefabs/UI/TargetingPanel", "Prefabs/UI/Tooltip", "JournalPrefabs/prefab_Journal", "Prefabs/UI/JournalButton",
    };

    static partial void RegisterGameUI()
    {
        SceneManager.RegisterScene(GameUI, () =>
        {
            // The floating texts, hover labels and cursor info look this canvas up by its name.
            var canvas = new GameObject("_canvas", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CombatLogInit>();
            foreach (string view in GameUIViews)
            {
                View(view).transform.SetParent(canvas.transform, false);
            }
            // The inspector's wiring: the expand button folds the inventory list.
            var inventory = canvas.GetComponentInChildren<InventoryPanel>();
            inventory.transform.Find("Expand").GetComponent<Button>().onClick.AddListener(inventory.ToggleList);
            // The HUD's portrait hides and shows the stats menu.
            canvas.transform.Find("CharacterStats/Info/Portrait").GetComponent<Button>().onClick.AddListener(canvas.GetComponentInChildren<CanvasHideToggler>().ToggleHide);
            // Opening the journal brings its entries up to the narratives completed so far.
            canvas.transform.Find("JournalButton").GetComponent<SimpleButton>().ClickHandler.AddListener(canvas.GetComponentInChildren<Journal>().UpdateJournal);
        });
        // A test scene: a camera looking down on the ground, a canvas and the context menu tester.
        SceneManager.RegisterScene(ContextMenuTest, () =>
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>().fieldOfView = 60;
            camera.transform.position = new Vector3(0, 10, 0);
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
            new GameObject("ContextMenuTester").AddComponent<ContextMenuTester>();
        });
    }
}
