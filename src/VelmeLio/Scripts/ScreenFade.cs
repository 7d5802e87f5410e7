using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.Scripts
{
	/// <summary>
	/// The cover of the "ui_fade" scene (a CanvasGroup, opaque when the scene loads). A fade asked
	/// for before the scene is there starts when it comes.
	/// </summary>
	public class ScreenFade : MonoBehaviour
	{
		/// <summary>
		/// Completes when the fade has finished; callbacks added after that run at once.
		/// </summary>
		public class FadeHandle
		{
			private Action m_onComplete;
			private bool m_done;

			public FadeHandle OnComplete(Action callback)
			{
				if (m_done) callback();
				else m_onComplete += callback;
				return this;
			}

			internal void Complete()
			{
				m_done = true;
				m_onComplete?.Invoke();
				m_onComplete = null;
			}
		}

		public CanvasGroup cover;

		private static ScreenFade m_instance;
		private static readonly List<FadeHandle> m_waiting = new List<FadeHandle>();
		private static float m_seconds;

		/// <summary>
		/// Fades the cover away over the given time, from wherever it is now; a newer fade takes
		/// over, and every waiting handle completes when the screen is visible.
		/// </summary>
		public static FadeHandle FadeToVisible(float seconds)
		{
			var handle = new FadeHandle();
			m_waiting.Add(handle);
			m_seconds = seconds;
			if (m_instance != null) m_instance.startFade();
			return handle;
		}

		void Awake()
		{
			if (cover == null) cover = GetComponent<CanvasGroup>();
		}

		void OnEnable()
		{
			m_instance = this;
			if (m_waiting.Count > 0) startFade();
		}

		void OnDisable()
		{
			if (m_instance == this) m_instance = null;
		}

		private void startFade()
		{
			StopAllCoroutines();
			StartCoroutine(cr_fade(m_seconds));
		}

		private IEnumerator cr_fade(float seconds)
		{
			float from = cover.alpha;
			for (float t = 0f; t < seconds; t += Time.unscaledDeltaTime)
			{
				cover.alpha = Mathf.Lerp(from, 0f, t / seconds);
				yield return null;
			}
			cover.alpha = 0f;
			cover.blocksRaycasts = false;
			var done = m_waiting.ToArray();
			m_waiting.Clear();
			foreach (var handle in done)
			{
				handle.Complete();
			}
		}
	}
}
