/*
 * Fog-of-war variant that fades instead of scaling. At Start it builds a stack of copies of a
 * child quad, and shows visibility through the alpha of the quad material's _Color. Setting
 * Visibility picks an alpha target that Update approaches each frame. Renderers are switched on
 * before fading in and off after a fade to Hidden completes. SetHidden and SetVisible jump
 * straight to the end state without animating.
 */
using VelmeLio.DataObjects;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts
{
    public class FogOfWarPlaneBlock : MonoBehaviour
    {
        public enum State { Null, Hidden, HalfVisible, FullVisible };
        public Material VisibleMat;
        public Material HalfVisMat;

        /// <summary>
        /// Alpha targets for the full and half visible states.
        /// </summary>
        public float fullVisibleAlpha = 1f;
        public float halfVisibleAlpha = .23f;
        float m_alphaTarget = 1f;
        bool m_doAnimate;
        State m_state;
        /// <summary>
        /// Flag written by the rendererEnabled setter; Update reads this flag instead of querying
        /// the renderers.
        /// </summary>
        [SerializeField]
        bool m_rendererEnabled;
        public float height = 3f;
        public int discCount = 9;
        Color m_color;

        List<Transform> m_discs = new List<Transform>();
        /// <summary>
        /// Writing Alpha pushes the color to every child renderer at once through UpdateDiscAlpha.
        /// </summary>
        public float Alpha { get { return m_color.a; } set { m_color.a = value; UpdateDiscAlpha(); } }
        public State Visibility
        {
            get { return m_state; }
            set
            {
                // Only a change of state starts an animation. Half and Full turn the renderers on
                // before fading so the fade is visible, while Hidden leaves them on until Update
                // finishes the fade.
                if (m_state != value)
                {
                    switch (value)
                    {
                        case State.Hidden:
                            m_alphaTarget = 0;
                            m_doAnimate = true;
                            break;
                        case State.HalfVisible:
                            rendererEnabled = true;
                            m_alphaTarget = halfVisibleAlpha;
                            m_doAnimate = true;
                            break;
                        case State.FullVisible:
                            m_alphaTarget = fullVisibleAlpha;
                            rendererEnabled = true;
                            m_doAnimate = true;
                            break;
                    }
                }
                m_state = value;
            }
        }
        public bool rendererEnabled
        {
            get { return m_rendererEnabled; }
            // Every write walks all child renderers, including the disc copies.
            private set
            {
                m_rendererEnabled = value;
                var renderers = GetComponentsInChildren<Renderer>();
                foreach (var r in renderers)
                {
                    r.enabled = m_rendererEnabled;
                }
            }
        }

        void Start()
        {
            CreateDiscs();
        }

        public void CreateDiscs()
        {
            var quad = transform.Find("Quad").gameObject;
            //we're "borrowing" the color of the original material here, instead of serializing it
            m_color = quad.GetComponent<Renderer>().material.GetColor("_Color");
            var pos = quad.transform.localPosition;
            // discCount includes the original quad: with height 3, the quad at y 0 and discCount
            // 9, step is 1/3 and eight copies go at y 1/3 up to 8/3.
            var step = (height - pos.y) / discCount;
            for (int i = 1; i < discCount; i++)//1 to skip first as we already have that quad created at start
            {
                var disc = GameObject.Instantiate(quad);
                disc.transform.SetParent(this.transform);
                disc.transform.localPosition = pos + new Vector3(0, step * i, 0);
                m_discs.Add(disc.transform);
            }
        }

        public void UpdateDiscAlpha()
        {
            //for performance only instance one material
            Material mat = null;
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var r in renderers)
            {
                // Renderer.material on the first renderer makes an instance for that renderer. The
                // others are pointed at that same instance, so one SetColor covers the whole
                // stack.
                if (mat == null)
                {
                    mat = r.material;
                    mat.SetColor("_Color", m_color);
                }
                else
                {
                    r.material = mat;
                }
            }
        }

        /// <summary>
        /// Assigns one material to every child renderer; the stored alpha color is not reapplied
        /// here.
        /// </summary>
        public void updateMaterial(Material mat)
        {
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var r in renderers)
            {
                r.material = mat;
            }
        }

        void Update()
        {
            if (m_doAnimate)
            {
                if (!rendererEnabled)
                {
                    rendererEnabled = true;
                }
                var current = Alpha;
                // Each frame closes the gap by a deltaTime fraction, an exponential ease. Fading
                // from 1 to 0.23 at 50 frames per second first gives 1 - 0.77 × 0.02 ≈ 0.985, and
                // getting within 0.01 takes about ln(77) ≈ 4.3 seconds.
                current += (m_alphaTarget - current) * Time.deltaTime;
                if (Mathf.Abs(m_alphaTarget - current) < .01f)
                {
                    // Snaps to the exact target once within 0.01, then disables the renderers only
                    // if the state is Hidden.
                    Alpha = m_alphaTarget;
                    m_doAnimate = false;
                    if (m_state == FogOfWarPlaneBlock.State.Hidden)
                    {
                        rendererEnabled = false;
                    }
                }
                else
                {
                    Alpha = current;
                }
            }
        }

        /// <summary>
        /// Instant hide: alpha 0 and renderers off, with no animation.
        /// </summary>
        public void SetHidden()
        {
            m_alphaTarget = 0f;
            Alpha = 0f;
            m_state = State.Hidden;
            rendererEnabled = false;
        }
        /// <summary>
        /// Instant full visibility. It also swaps every renderer to VisibleMat, which SetHidden
        /// does not undo.
        /// </summary>
        public void SetVisible()
        {
            m_alphaTarget = 1f;
            Alpha = 1f;
            m_state = State.FullVisible;
            rendererEnabled = true;
            this.updateMaterial(VisibleMat);
        }
    }
}
