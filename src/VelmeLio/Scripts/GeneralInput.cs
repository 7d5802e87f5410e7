using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace VelmeLio.Scripts
{
	/// <summary>
	/// Which part of the game takes input, the UI scenes' visibility, and the mouse on the ground.
	/// </summary>
	public static class GeneralInput
	{
		public enum Mode
		{
			None,
			Game,
			Narrative
		}

		private static readonly List<Canvas> m_hidden = new List<Canvas>();

		public static Mode InputMode { get; set; } = Mode.None;

		/// <summary>
		/// Shows or hides the canvases of the UI scenes. Showing brings back only the canvases that
		/// hiding switched off.
		/// </summary>
		public static void ShowUI(bool show)
		{
			if (show)
			{
				foreach (var canvas in m_hidden)
				{
					if (canvas != null) canvas.enabled = true;
				}
				m_hidden.Clear();
				return;
			}
			foreach (var scene in Game.Instance.LoadedUIScenes)
			{
				hide(scene);
			}
		}

		private static void hide(Scene scene)
		{
			foreach (var root in scene.GetRootGameObjects())
			{
				foreach (var canvas in root.GetComponentsInChildren<Canvas>(true))
				{
					if (!canvas.enabled) continue;
					canvas.enabled = false;
					m_hidden.Add(canvas);
				}
			}
		}

		/// <summary>
		/// Where the ray from the main camera through the mouse meets the ground plane (y = 0).
		/// </summary>
		public static Vector3 MouseWorldPosition
		{
			get
			{
				var cam = Camera.main;
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				return ray.origin + ray.direction * (-ray.origin.y / ray.direction.y);
			}
		}
	}
}
