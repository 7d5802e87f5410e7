using System.Collections.Generic;
using CalviLix.Util;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace VelmeLio
{
	/// <summary>
	/// Plays sound clips one at a time through the AudioSource on the "Sound" object of the "audio"
	/// scene.
	/// </summary>
	public class SoundPlayer : Singleton<SoundPlayer>
	{
		/// <summary>
		/// What a clip does when another one is playing: Skip is dropped, Queue waits for it to end,
		/// Immediate stops it.
		/// </summary>
		public enum Priority
		{
			Skip,
			Queue,
			Immediate
		}

		public const string AudioScene = "audio";
		public const string SourceObject = "Sound";

		private class Request
		{
			public AudioClip clip;
			public float time;
			public Priority priority;
		}

		private readonly List<Request> m_requests = new List<Request>();
		private AudioClip m_current;
		private float m_endTime;
		private AudioSource m_source;

		private bool isPlaying { get { return m_current != null && Time.time < m_endTime; } }

		public void PlayClip(AudioClip clip, float delay = 0f, Priority priority = Priority.Queue)
		{
			if (clip == null)
			{
				ULog.Log("No clip to play", ULog.Verbose.Debug, "SoundPlayer");
				return;
			}
			m_requests.Add(new Request { clip = clip, time = Time.time + delay, priority = priority });
			process();
		}

		void Update()
		{
			process();
		}

		/// <summary>
		/// Due requests in the order asked: the priority decides only while a clip plays.
		/// </summary>
		private void process()
		{
			for (int i = 0; i < m_requests.Count;)
			{
				var request = m_requests[i];
				if (request.time > Time.time || (isPlaying && request.priority == Priority.Queue))
				{
					i++;
					continue;
				}
				m_requests.RemoveAt(i);
				if (isPlaying && request.priority == Priority.Skip) continue;
				play(request.clip);
			}
		}

		private void play(AudioClip clip)
		{
			m_current = clip;
			m_endTime = Time.time + clip.length;
			var source = findSource();
			if (source == null)
			{
				ULog.Log("No sound source for " + clip.name, ULog.Verbose.Debug, "SoundPlayer");
				return;
			}
			source.Stop();
			source.clip = clip;
			source.Play();
		}

		private AudioSource findSource()
		{
			if (m_source != null) return m_source;
			var scene = SceneManager.GetSceneByName(AudioScene);
			if (!scene.isLoaded) return null;
			foreach (var root in scene.GetRootGameObjects())
			{
				if (root.name == SourceObject) m_source = root.GetComponent<AudioSource>();
			}
			return m_source;
		}
	}
}
