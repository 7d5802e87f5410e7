// The exploration scene: the level loader with its template, input, the following camera and the UI.
using UnityEngine;
using UnityEngine.SceneManagement;
using VelmeLio;
using VelmeLio.ContextMenu.Scripts;
using VelmeLio.DataObjects;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.Scripts;

public static partial class Scenes
{
    /// <summary>
    /// Registers the builder run when the exploration scene loads; it adds the level, camera and
    /// action bar canvas.
    /// </summary>
    static partial void RegisterExploration()
    {
        SceneManager.RegisterScene(Game.ExplorationScene, () =>
        {
            var level = new GameObject("Level");
            var loader = level.AddComponent<LevelLoader>();
            loader.characterTemplate = Resources.Load<CharacterTemplate>("Data/Characters/BruteTemplate");
            var setup = level.AddComponent<SceneSetup>();
            // The level's SceneSetup names the fade scene and the shared game UI as its UI scenes,
            // and the audio scene.
            setup.uiScenes = new[] { "ui_fade", GameUI };
            setup.otherScenes = new[] { "audio" };
            // The input's cursor mask holds only the Floor layer.
            level.AddComponent<ClayInput>().CursorLayerMask = LayerMask.GetMask("Floor");

            var camera = new GameObject("Main Camera");
            // The MainCamera tag makes this Camera.main, which the host's cell and over commands
            // use.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().fieldOfView = 60;
            // At height 12 and tilted 60° down, the view centre meets the ground at z = -7 + 12 /
            // tan 60° ≈ 0, near the origin.
            camera.transform.position = new Vector3(0, 12, -7);
            camera.transform.rotation = Quaternion.Euler(60, 0, 0);

            var canvas = new GameObject("_canvas", typeof(RectTransform));
            canvas.AddComponent<ContextMenuConfig>().canvas = canvas.AddComponent<Canvas>();
            // Passing false keeps the action bar's layout values relative to the canvas.
            View("Prefabs/UI/ActionBar").transform.SetParent(canvas.transform, false);
        });
    }
}
