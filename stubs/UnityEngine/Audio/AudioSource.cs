// Stand-in for UnityEngine.AudioSource (Unity engine): plays clips silently, isPlaying for as long as they last.
using System;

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
        float m_time;

        /// <summary>True while the clip sounds.</summary>
        public bool isPlaying => m_playing;

        public void Play()
        {
            m_playing = clip != null;
            m_time = 0f;
            RunEachFrame();
        }

        public void Stop()
        {
            m_playing = false;
            m_time = 0f;
        }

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
            base.OnStubDestroy();
        }

        /// <summary>Sound runs on unscaled time, faster or slower with pitch.</summary>
        internal override void OnStubFrame()
        {
            float step = Time.unscaledDeltaTime * Mathf.Abs(pitch);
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
