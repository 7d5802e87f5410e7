// The game's shared UI scene: the HUD, stats menu, inventories, tooltip, targeting panel, journal and combat log on one canvas.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VelmeLio.ExplorationGame.Scripts.UI;
using VelmeLio.Inventory;

public static partial class Scenes
{
    public const string GameUI = "ui_game";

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
                Object.Instantiate(Resources.Load<GameObject>(view), canvas.transform).name = view.Substring(view.LastIndexOf('/') + 1);
            }
            // The inspector's wiring: the expand button folds the inventory list.
            var inventory = canvas.GetComponentInChildren<InventoryPanel>();
            inventory.transform.Find("Expand").GetComponent<Button>().onClick.AddListener(inventory.ToggleList);
        });
    }
}
