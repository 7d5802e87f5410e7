// The world map scene (its heads-up text is the one of ui_fade) and the full-screen narrative scene.
using UnityEngine;
using UnityEngine.SceneManagement;
using VelmeLio;
using VelmeLio.DataObjects;
using VelmeLio.Narrative;
using VelmeLio.Scripts;
using VelmeLio.TravelGame.Scripts;

public static partial class Scenes
{
    static partial void RegisterWorldMap()
    {
        SceneManager.RegisterScene("worldmap", () =>
        {
            var go = new GameObject("WorldMap");
            var init = go.AddComponent<WorldMapInit>();
            init.characterTemplate = Resources.Load<CharacterTemplate>("Data/Characters/BruteTemplate");
            init.mapUnit = "mi";
            init.unitScale = 10f;
            var setup = go.AddComponent<SceneSetup>();
            setup.uiScenes = new[] { "ui_fade", GameUI };
            setup.otherScenes = new string[0];
            go.AddComponent<TravelInput>();
            View("WorldMapPrefabs/prefab_Map");
            View("WorldMapPrefabs/prefab_PlayerMarker");
            View("WorldMapPrefabs/prefab_WorldMapCanvas");
        });
        SceneManager.RegisterScene(NarrativeManager.FullscreenScene, () =>
        {
            // The inspector's wiring: X in character creation (no character yet) goes back to the main menu; a node's
            // encounter goes back to the map when it finishes.
            var panel = View("NarrativePrefabs/prefab_EncounterPanel").GetComponent<NarrativeEncounterPanel>();
            panel.onClickCancel.AddListener(() =>
            {
                if (!Game.Instance.Player.IsCreated) Game.Instance.BackToMainMenu();
            });
        });
    }
}
