/*
 * Sets up an exploration scene. When the game reports the scene as loaded, Init makes sure a
 * player character exists and creates the Level. Start then draws the level, spawns the player and
 * preloads prefabs. Once preloading finishes, the screen fades in, input mode is set to None, and
 * the turn director starts one second later. A static container holds spawned level objects, and
 * OnDestroy resets it and clears the preloads, turn director and floating texts.
 */
using VelmeLio.DataObjects;
using VelmeLio.Scripts;
using VelmeLio.ExplorationGame.Scripts.UI;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts
{
    public class LevelLoader : MonoBehaviour
    {
        public static int RandomSeed;
        public LevelParameters parameters;
        public CharacterTemplate characterTemplate;
        static GameObject m_levelObject;

        void Awake()
        {
            // The seed comes from real time since startup: 2.5 seconds gives 25000.
            RandomSeed = (int)(Time.realtimeSinceStartup * 10000f);
            Game.Instance.OnSceneLoaded(Init);
        }

        void log(string s, CalviLix.Util.ULog.Verbose v = CalviLix.Util.ULog.Verbose.Debug)
        {
            CalviLix.Util.ULog.Log(s, v, "LevelLoader");
        }

        void Init()
        {
            log("Scene Loaded Init Nouw!");

            // A character not yet created is built from the scene's template, and the
            // "StartingRewards" reward data is applied along with it.
            if (!Game.Instance.Player.IsCreated)
            {
                log("Player Character not created, using default template from scene...");
                Game.Instance.Player.CreateCharacter(characterTemplate);
                VelmeLio.Inventory.RewardData.Loader.Instance.GetData("StartingRewards").ParseReward();
            }
            // Level source in order of priority: the game's pending level parameters, then the
            // inspector parameters, then random exploration parameters from the world.
            if (!Game.Instance.HasPendingLevel)
            {
                log("Node is null, using default template for level");
                if (parameters == null)
                {
                    log("No parameters, creating random level");
                    Level.Create(Game.Instance.World.CreateRandomExplorationParameters());
                }
                else
                {
                    Level.Create(parameters);
                }
            }
            else
            {
                log("World Node found, using Node parameters");
                Level.Create(Game.Instance.GetPendingLevelParams());
            }
            log("Init Complete");
        }

        void Start()
        {
            log("Exploration START");

            // Holds the objects made by Spawn. It exists only from Start until OnDestroy, so Spawn
            // and LevelObject work only in that window.
            m_levelObject = new GameObject("_levelObject");
            Level.Instance.Draw();
            Level.Instance.SpawnPlayer();

            // Subscribed before Preload so the completion callback is in place before preloading
            // starts.
            CalviLix.Util.PrefabLoader.OnPreloadComplete += OnPreloadComplete;
            CalviLix.Util.PrefabLoader.Preload();
        }

        public void OnPreloadComplete()
        {
            ScreenFade.FadeToVisible(1f);
            // Input mode None stops ClayInput from handling the cursor and ability keys;
            // TurnDirector.Begin follows after a 1 second wait.
            GeneralInput.InputMode = GeneralInput.Mode.None;
            StartCoroutine(cr_wait(delegate
           {
               TurnDirector.Begin();
           }, 1f));
        }

        public static GameObject Spawn(string prefab)
        {
            return Object.Instantiate(Resources.Load(prefab) as GameObject, m_levelObject.transform);
        }
        public static GameObject Spawn(GameObject prefab)
        {
            return Object.Instantiate(prefab, m_levelObject.transform);
        }
        public static Transform LevelObject { get { return m_levelObject.transform; } }

        /// <summary>
        /// Finds any LevelLoader in the scene to host the coroutine, and completes the returned
        /// action with true after time seconds.
        /// </summary>
        [System.Obsolete("use CalviLix.Util.UnityWait class instead!")]
        public static CalviLix.Util.AsyncAction<bool> Wait(float time = 0f)
        {
            var action = new CalviLix.Util.AsyncAction<bool>();
            var loader = FindObjectOfType<LevelLoader>();
            loader.StartCoroutine(loader.cr_wait(delegate
            {
                action.complete(true);
            }, time));
            return action;
        }

        System.Collections.IEnumerator cr_wait(System.Action callback, float time = 0f)
        {
            // A time of zero or less waits one frame before calling back.
            if (time <= 0)
                yield return null;
            else yield return new WaitForSeconds(time);
            CalviLix.Util.ULog.Log("Finished Wait " + time, CalviLix.Util.ULog.Verbose.Info, null);
            callback();
        }
        void OnDestroy()
        {
            m_levelObject = null;
            CalviLix.Util.PrefabLoader.CleanPreloads();
            TurnDirector.Clear();
            CalviLix.Util.Singleton<FloatingTextPrinter>.Instance.Clear();
        }
    }
}
