// Stand-in for UnityEngine.AudioSource (Unity engine): plays clips silently, isPlaying for as long as they last.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;

        // Play state: not copied by Instantiate.
        [NonSerialized]
        bool m_playing;
        [NonSerialized]
        bool m_paused;
        [NonSerialized]
        float m_time;
        [NonSerialized]
        bool m_subscribed;
        // Seconds left of each one-shot still sounding.
        readonly List<float> m_oneShots = new List<float>();

        /// <summary>True while the clip or a one-shot is sounding (not while paused).</summary>
        public bool isPlaying => !m_paused && (m_playing || m_oneShots.Count > 0);

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get => m_time;
            set => m_time = value;
        }

        public void Play()
        {
            m_playing = clip != null;
            m_paused = false;
            m_time = 0f;
            Subscribe();
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
            {
                m_oneShots.Add(clip.length);
                Subscribe();
            }
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_time = 0f;
            m_oneShots.Clear();
        }

        public void Pause() => m_paused = m_playing || m_oneShots.Count > 0;

        public void UnPause() => m_paused = false;

        protected internal override void OnStubAwake()
        {
            base.OnStubAwake();
            if (playOnAwake && clip != null && enabled)
            {
                Play();
            }
        }

        protected internal override void OnStubDestroy()
        {
            Stop();
            Engine.OnFrameUpdate -= Advance;
            m_subscribed = false;
            base.OnStubDestroy();
        }

        void Subscribe()
        {
            if (!m_subscribed)
            {
                Engine.OnFrameUpdate += Advance;
                m_subscribed = true;
            }
        }

        /// <summary>Sound runs on unscaled time, faster or slower with pitch.</summary>
        void Advance()
        {
            if (!this)
            {
                Engine.OnFrameUpdate -= Advance;
                return;
            }
            if (m_paused || !isActiveAndEnabled)
            {
                return;
            }
            float step = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            for (int i = m_oneShots.Count - 1; i >= 0; i--)
            {
                m_oneShots[i] -= step;
                if (m_oneShots[i] <= 0f)
                {
                    m_oneShots.RemoveAt(i);
                }
            }
            if (m_playing)
            {
                m_time += step;
                float length = clip != null ? clip.length : 0f;
                if (m_time >= length)
                {
                    if (loop && length > 0f)
                    {
                        m_time %= length;
                    }
                    else
                    {
                        m_playing = false;
                        m_time = 0f;
                    }
                }
            }
        }
    }
}
