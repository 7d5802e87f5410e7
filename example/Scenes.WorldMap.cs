// The world map scene and the full-screen narrative scene: their start components, and the views they instantiate.
using UnityEngine;
using UnityEngine.SceneManagement;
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
            setup.uiScenes = new[] { "ui_fade" };
            setup.otherScenes = new string[0];
            go.AddComponent<TravelInput>();
            foreach (string view in new[] { "prefab_Map", "prefab_PlayerMarker", "prefab_WorldMapCanvas" })
            {
                Object.Instantiate(Resources.Load<GameObject>("WorldMapPrefabs/" + view));
            }
        });
        SceneManager.RegisterScene(NarrativeManager.FullscreenScene,
            () => Object.Instantiate(Resources.Load<GameObject>("NarrativePrefabs/prefab_EncounterPanel")));
    }
}
