/*
 * Hands its track, fade type and delay to the MusicController singleton, from Start when
 * playOnStart is true or whenever Play is called.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace VelmeLio.Scripts {
	/// Play a track from a gameObject
	public class PlayTrack : MonoBehaviour {
		public MusicController.Track track;
		public MusicController.FadeType fade;
		public bool playOnStart = true;
		public float delay = 1.0f;
		void Start() {
			if( playOnStart ) {
				Play();
			}
		}

		public void Play() {
			MusicController.Instance.PlayTrack(track,fade,delay);
		}
	}
}
