using System;
using System.Collections;
using CalviLix.Util;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace VelmeLio.Scripts
{
	/// <summary>
	/// Plays the music through the two AudioSources of the "Music" object of the "audio" scene,
	/// fading from one track to the next.
	/// </summary>
	public class MusicController : Singleton<MusicController>
	{
		[Serializable]
		public class Track
		{
			public AudioClip clip;
			public float volume = 1f;
		}

		public enum FadeType
		{
			Crossfade
		}

		public const string AudioScene = "audio";
		public const string SourceObject = "Music";

		public float fadeSeconds = 1f;

		private AudioSource[] m_sources;
		private int m_active;
		private AudioClip m_clip;

		/// <summary>
		/// Changes the music after the delay; the track already asked for plays on. A track without
		/// a clip fades the music out.
		/// </summary>
		public void PlayTrack(Track track, FadeType fade, float delay)
		{
			var clip = track != null ? track.clip : null;
			if (clip == m_clip) return;
			m_clip = clip;
			StopAllCoroutines();
			StartCoroutine(cr_play(clip, track != null ? track.volume : 0f, fade, delay));
		}

		private IEnumerator cr_play(AudioClip clip, float volume, FadeType fade, float delay)
		{
			if (delay > 0f) yield return new WaitForSeconds(delay);
			// The audio scene may still be loading.
			while (!findSources()) yield return null;

			var from = m_sources[m_active];
			m_active = (m_active + 1) % m_sources.Length;
			var to = m_sources[m_active];
			ULog.Log("Play " + (clip != null ? clip.name : "nothing") + " (" + fade + ")", ULog.Verbose.Debug, "MusicController");

			start(to, clip);
			yield return cr_fade(from, to, volume);
		}

		/// <summary>
		/// Over fadeSeconds, out goes silent and stops, and in comes up to its volume.
		/// </summary>
		private IEnumerator cr_fade(AudioSource fadeOut, AudioSource fadeIn, float volume)
		{
			float outFrom = fadeOut.volume;
			for (float t = 0f; t < fadeSeconds; t += Time.unscaledDeltaTime)
			{
				float k = t / fadeSeconds;
				fadeOut.volume = Mathf.Lerp(outFrom, 0f, k);
				fadeIn.volume = Mathf.Lerp(0f, volume, k);
				yield return null;
			}
			fadeOut.volume = 0f;
			fadeOut.Stop();
			fadeIn.volume = volume;
		}

		private static void start(AudioSource source, AudioClip clip)
		{
			source.Stop();
			if (clip == null) return;
			source.clip = clip;
			source.loop = true;
			source.volume = 0f;
			source.Play();
		}


		private bool findSources()
		{
			if (m_sources != null && m_sources.Length > 0 && m_sources[0] != null) return true;
			m_sources = null;
			var scene = SceneManager.GetSceneByName(AudioScene);
			if (!scene.isLoaded) return false;
			foreach (var root in scene.GetRootGameObjects())
			{
				if (root.name == SourceObject) m_sources = root.GetComponents<AudioSource>();
			}
			m_active = 0;
			return m_sources != null && m_sources.Length > 0;
		}
	}
}
