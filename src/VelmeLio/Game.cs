using System;
using System.Collections.Generic;
using CalviLix.Util;
using VelmeLio.DataObjects;
using VelmeLio.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace VelmeLio
{
	/// <summary>
	/// The run: one Player and one World, the main scene with its additive and UI scenes, the pending
	/// exploration level and the developer mode switch (F12).
	/// </summary>
	public class Game : Singleton<Game>
	{
		public enum GameOverCause
		{
			DiedInCombat,
			Starvation
		}

		public const string MainMenuScene = "mainmenu";
		public const string ExplorationScene = "exploration";
		public const KeyCode DeveloperModeKey = KeyCode.F12;

		private Player m_player;
		private World m_world;
		private LevelParameters m_pendingLevel;
		private string m_mainScene;
		private string m_loadingMain;
		private string m_staleMain;
		private bool m_gameOver;
		private readonly HashSet<string> m_loading = new HashSet<string>();
		private readonly Dictionary<string, SceneInfo> m_uiScenes = new Dictionary<string, SceneInfo>();
		private readonly List<Action> m_onSceneLoaded = new List<Action>();

		private static bool m_developerMode;
		public static event Action<bool> OnDeveloperModeChanged;

		public static bool DeveloperMode
		{
			get { return m_developerMode; }
			set
			{
				if (m_developerMode == value) return;
				m_developerMode = value;
				ULog.Log("Developer mode " + value, ULog.Verbose.Info, "Game");
				if (OnDeveloperModeChanged == null) return;
				foreach (Action<bool> handler in OnDeveloperModeChanged.GetInvocationList())
				{
					// Handlers of destroyed objects are dropped instead of called.
					if (handler.Target is UnityEngine.Object owner && owner == null)
					{
						OnDeveloperModeChanged -= handler;
						continue;
					}
					handler(value);
				}
			}
		}

		public Player Player { get { return m_player; } }
		public World World { get { return m_world; } }

		public bool HasPendingLevel { get { return m_pendingLevel != null; } }

		void Awake()
		{
			gameObject.name = "Game";
			m_player = new Player();
			m_world = new World();
			// A main scene loaded before the game existed (the first one, loaded Single) counts as
			// the main scene.
			m_mainScene = SceneManager.GetActiveScene().name;
			SceneManager.sceneLoaded += onSceneLoaded;
		}

		void OnDestroy()
		{
			SceneManager.sceneLoaded -= onSceneLoaded;
		}

		void Update()
		{
			if (Input.GetKeyDown(DeveloperModeKey))
			{
				DeveloperMode = !DeveloperMode;
			}
		}

		/// <summary>
		/// Replaces the main scene on a later frame; the additive scenes stay, and the UI scenes
		/// are unloaded by the next CleanUIScenes unless asked for again.
		/// </summary>
		public void SetMainScene(string name)
		{
			ULog.Log("Set main scene " + name + " (was " + m_mainScene + ")", ULog.Verbose.Debug, "Game");
			foreach (var info in m_uiScenes.Values)
			{
				info.isDirty = true;
			}
			if (!string.IsNullOrEmpty(m_mainScene) && SceneManager.GetSceneByName(m_mainScene).isLoaded)
			{
				// Unity can't unload the last loaded scene: that one goes when the new one is in.
				if (SceneManager.sceneCount > 1) SceneManager.UnloadSceneAsync(m_mainScene);
				else m_staleMain = m_mainScene;
			}
			m_mainScene = null;
			m_loadingMain = name;
			SceneManager.LoadScene(name, LoadSceneMode.Additive);
		}

		/// <summary>
		/// One-shot: runs when the main scene being loaded has loaded, after its objects' Awake and
		/// before their Start.
		/// </summary>
		public void OnSceneLoaded(Action callback)
		{
			if (callback != null) m_onSceneLoaded.Add(callback);
		}

		public void AddScene(string name)
		{
			if (isLoadedOrLoading(name)) return;
			m_loading.Add(name);
			SceneManager.LoadScene(name, LoadSceneMode.Additive);
		}

		public void AddUI(string name)
		{
			SceneInfo info;
			if (m_uiScenes.TryGetValue(name, out info))
			{
				info.isDirty = false;
				return;
			}
			m_uiScenes.Add(name, new SceneInfo(SceneManager.GetSceneByName(name)));
			AddScene(name);
		}

		/// <summary>
		/// Unloads the UI scenes not asked for again since the last main-scene change.
		/// </summary>
		public void CleanUIScenes()
		{
			foreach (var pair in new List<KeyValuePair<string, SceneInfo>>(m_uiScenes))
			{
				// A scene still loading is left for a later clean.
				if (!pair.Value.isDirty || m_loading.Contains(pair.Key)) continue;
				m_uiScenes.Remove(pair.Key);
				if (SceneManager.GetSceneByName(pair.Key).isLoaded)
				{
					ULog.Log("Unload UI scene " + pair.Key, ULog.Verbose.Debug, "Game");
					SceneManager.UnloadSceneAsync(pair.Key);
				}
			}
		}

		/// <summary>
		/// The UI scenes that are loaded now.
		/// </summary>
		internal List<Scene> LoadedUIScenes
		{
			get
			{
				var scenes = new List<Scene>();
				foreach (var name in m_uiScenes.Keys)
				{
					var scene = SceneManager.GetSceneByName(name);
					if (scene.isLoaded) scenes.Add(scene);
				}
				return scenes;
			}
		}

		public void LoadExplorationLevel(LevelParameters parameters)
		{
			m_pendingLevel = parameters;
			SetMainScene(ExplorationScene);
		}

		/// <summary>
		/// Hands the pending parameters over once; the level is no longer pending after.
		/// </summary>
		public LevelParameters GetPendingLevelParams()
		{
			var parameters = m_pendingLevel;
			m_pendingLevel = null;
			return parameters;
		}

		/// <summary>
		/// Ends the run: says why and what the run achieved, and the main menu comes back.
		/// </summary>
		public void GameOver(GameOverCause cause)
		{
			if (m_gameOver) return;
			m_gameOver = true;
			string reason = cause == GameOverCause.Starvation ? "you starved to death." : "you died in combat.";
			ULog.Log("Game over: " + cause, ULog.Verbose.Normal, "Game");
			HeadsUp.Write("Game over: " + reason, clear: true);
			foreach (var achievement in AchievementManager.Instance.GetAchievements())
			{
				HeadsUp.Write(achievement.GetMessage());
			}
			BackToMainMenu();
		}

		/// <summary>
		/// The main menu comes back with a new run: a new Player and World, no narrative completed, no
		/// achievement counted, no journal entry selected.
		/// </summary>
		public void BackToMainMenu()
		{
			m_pendingLevel = null;
			SetMainScene(MainMenuScene);
			OnSceneLoaded(() =>
			{
				m_player = new Player();
				m_world = new World();
				Narrative.NarrativeManager.instance_.completedNarrativeObjects.Clear();
				AchievementManager.Instance.Clear();
				Journal.JournalManager.instance_.currentEntry = null;
				m_gameOver = false;
			});
		}

		private bool isLoadedOrLoading(string name)
		{
			return m_loading.Contains(name) || name == m_loadingMain || SceneManager.GetSceneByName(name).isLoaded;
		}

		private void onSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			m_loading.Remove(scene.name);
			SceneInfo info;
			if (m_uiScenes.TryGetValue(scene.name, out info))
			{
				info.scene = scene;
			}
			if (scene.name != m_loadingMain && mode != LoadSceneMode.Single) return;

			if (mode == LoadSceneMode.Single)
			{
				// A Single load took every other scene away; requests made since still stand.
				foreach (var name in new List<string>(m_uiScenes.Keys))
				{
					if (!m_loading.Contains(name) && !SceneManager.GetSceneByName(name).isLoaded) m_uiScenes.Remove(name);
				}
			}
			ULog.Log("Main scene loaded: " + scene.name, ULog.Verbose.Debug, "Game");
			if (m_staleMain != null && m_staleMain != scene.name && SceneManager.GetSceneByName(m_staleMain).isLoaded)
			{
				SceneManager.UnloadSceneAsync(m_staleMain);
			}
			m_staleMain = null;
			m_mainScene = scene.name;
			m_loadingMain = null;
			SceneManager.SetActiveScene(scene);

			var callbacks = m_onSceneLoaded.ToArray();
			m_onSceneLoaded.Clear();
			foreach (var callback in callbacks)
			{
				callback();
			}
		}
	}
}
