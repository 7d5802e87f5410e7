/*
 * A singleton that spawns pooled FloatingText popups on a screen-space canvas and returns each
 * popup to the pool when its animation ends.
 */
using CalviLix.Util;
using VelmeLio;
using UnityEngine;
using UnityEngine.UI;

namespace VelmeLio.ExplorationGame.Scripts.UI
{
    class FloatingTextPrinter : Singleton<FloatingTextPrinter>
    {
        private PrefabRecycler<FloatingText> m_recycler;
        private Canvas canvas;


        private void Awake()
        {
            m_recycler = new PrefabRecycler<FloatingText>(FloatingText.PREFAB, 100);
            canvas = findCanvas();
        }

        /// <summary>
        /// Uses an existing object named "_canvas" if there is one; otherwise it creates an overlay
        /// canvas with a scaler and a raycaster.
        /// </summary>
        private Canvas findCanvas()
        {
            GameObject go = GameObject.Find("_canvas");
            if (go == null)
            {
                go = new GameObject("_canvas");
                go.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
                go.AddComponent<CanvasScaler>();
                go.AddComponent<GraphicRaycaster>();
            }
            return go.GetComponent<Canvas>();
        }

        public void Print(Vector3 worldPosition, string text, FloatingText.Params args)
        {
            // The same shifted position is used for spawning and for tracking.
            worldPosition += new Vector3(0.5f, 0, 0.5f);
            FloatingText instance = m_recycler.SpawnPrefabAt(worldPosition);
            // Set before Text, because the Text setter colors the string with Parameters.color.
            instance.Parameters = args;
            // The second argument keeps the popup's world position when it is moved under the
            // canvas.
            instance.transform.SetParent(canvas.transform, true);
            instance.Text = text;
            instance.TargetPosition = worldPosition;
            // The completion callback puts the popup back into the pool.
            instance.Run(() => m_recycler.Recycle(instance));
        }

        public override void Clear()
        {
            base.Clear();
            // Also empties the pool of popups.
            m_recycler.Clear();
        }
    }
}
