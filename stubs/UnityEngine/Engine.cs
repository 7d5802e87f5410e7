// Stand-in host loop (stub-only, no Unity counterpart): runs frames in Unity's order and owns the clock.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const double Epsilon = 1e-6;
        internal static double s_time;
        internal static double s_realtime;
        internal static float s_deltaTime = 1f / 60f;
        private static bool s_inFrame;

        /// <summary>Seconds one frame lasts (unscaled).</summary>
        public static float FrameTime { get; set; } = 1f / 60f;

        public static int FrameCount { get; private set; }

        /// <summary>Raised each frame after Updates, coroutines and Invokes, before LateUpdate.</summary>
        public static event Action OnFrameUpdate;

        /// <summary>Raised at the very end of each frame.</summary>
        public static event Action OnFrameEnd;

        /// <summary>Raised by Reset after everything is destroyed; stubs with static state clear it here.</summary>
        public static event Action OnReset;

        /// <summary>One frame: pending scene loads, Start, Update, coroutines, Invokes, OnFrameUpdate, LateUpdate,
        /// end of frame (WaitForEndOfFrame, destroys), OnFrameEnd.</summary>
        public static void RunFrame()
        {
            if (s_inFrame)
            {
                throw new InvalidOperationException("Engine.RunFrame can't be called from inside a frame.");
            }
            s_inFrame = true;
            try
            {
                FrameCount++;
                s_deltaTime = FrameTime * Time.timeScale;
                s_time += s_deltaTime;
                s_realtime += FrameTime;
                SceneManager.ProcessPending();
                Lifecycle.RunStarts();
                Lifecycle.RunUpdates(false);
                Coroutines.Resume(false);
                Invokes.Run();
                Lifecycle.Raise(OnFrameUpdate);
                Lifecycle.RunUpdates(true);
                Coroutines.Resume(true);
                Lifecycle.ProcessDestroyQueue();
                Lifecycle.Raise(OnFrameEnd);
            }
            finally
            {
                s_inFrame = false;
            }
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !Application.QuitRequested; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Runs as many frames as cover s seconds of unscaled time.</summary>
        public static void RunSeconds(float s)
        {
            RunFrames((int)Math.Ceiling(s / FrameTime - 1e-4));
        }

        /// <summary>Destroys every object, unloads all scenes, resets Time and Random (seed 0), clears the Resources cache;
        /// registered scene builders stay.</summary>
        public static void Reset()
        {
            SceneManager.ResetAll();
            Coroutines.Clear();
            Invokes.Clear();
            Lifecycle.Clear();
            Resources.ClearCache();
            FrameCount = 0;
            s_time = 0;
            s_realtime = 0;
            Time.timeScale = 1f;
            s_deltaTime = FrameTime;
            Random.InitState(0);
            Application.QuitRequested = false;
            Lifecycle.Raise(OnReset);
        }
    }
}
