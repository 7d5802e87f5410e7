/*
 * Shows a fog-of-war block at one of three visibility levels by scaling a target transform on y
 * and swapping its material. Setting Visibility starts an animation that Update runs each frame,
 * growing the block to size or shrinking it to zero. The renderer is switched off once a shrink to
 * Hidden finishes. SetHidden skips the animation and flattens the block at once.
 */
using VelmeLio.DataObjects;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts
{
    public class FogOfWarBlock : MonoBehaviour
    {
        /// <summary>
        /// Null is the starting state; setting Visibility to Null changes nothing but the stored
        /// state.
        /// </summary>
        public enum State { Null, Hidden, HalfVisible, FullVisible };
        public Material FullVisibleMaterial;
        public Material HalfVisibelMaterial;
        public float size = 3.5f;
        public Transform scaleObject;
        public MeshRenderer renderer;
        float m_scaleTarget;
        bool m_doAnimate;
        State m_state;
        Material m_currentMat;
        public Material Material { get { return m_currentMat; } set { m_currentMat = value; } }
        /// <summary>
        /// m_state is written only after the switch, so each case compares against the old state.
        /// From Hidden or Null, Half or Full visibility also grows the block back; moving between
        /// Half and Full only swaps the material, and Hidden again does nothing.
        /// </summary>
        public State Visibility
        {
            get { return m_state; }
            set
            {
                switch (value)
                {
                    case State.Hidden:
                        if (m_state != State.Hidden)
                        {
                            Hide();
                        }
                        break;
                    case State.HalfVisible:
                        if (m_state != State.HalfVisible)
                        {
                            renderer.material = HalfVisibelMaterial;
                        }

                        if (m_state == State.Hidden || m_state == State.Null)
                        {
                            Reveal();
                        }
                        break;
                    case State.FullVisible:
                        if (m_state != State.FullVisible)
                        {
                            renderer.material = FullVisibleMaterial;
                        }
                        if (m_state == State.Hidden || m_state == State.Null)
                        {
                            Reveal();
                        }
                        break;
                }
                m_state = value;
            }
        }
        /// <summary>
        /// Reveal and Hide only set the target height, and the scaling happens over the following
        /// Update calls.
        /// </summary>
        void Reveal()
        {
            m_scaleTarget = size;
            m_doAnimate = true;
        }
        void Hide()
        {
            m_scaleTarget = 0f;
            m_doAnimate = true;
        }

        void Start()
        {
            if (scaleObject == null)
            {
                scaleObject = this.transform;
            }
            if (renderer == null)
            {
                renderer = GetComponentInChildren<MeshRenderer>();
            }
        }

        void Update()
        {
            if (m_doAnimate)
            {
                // The renderer is turned on for any animation, so a block disabled after hiding
                // shows again while it grows.
                if (!renderer.enabled)
                {
                    renderer.enabled = true;
                }
                var tScale = scaleObject.localScale;
                var dif = m_scaleTarget - tScale.y;
                // The animation stops once within 0.1 of the target without snapping, so the final
                // height can differ from the target by up to 0.1.
                if (Mathf.Abs(dif) < .1f)
                {
                    m_doAnimate = false;
                    if (m_state == FogOfWarBlock.State.Hidden)
                    {
                        renderer.enabled = false;
                    }
                }
                else
                {
                    // Scale moves 10 units per second toward the target; at 50 frames per second,
                    // a block of size 3.5 grows in about 0.35 seconds. Max when shrinking and Min
                    // when growing clamp each step so it never passes the target.
                    var next = Time.deltaTime * Mathf.Sign(dif) * 10f + tScale.y;
                    System.Func<float, float, float> boundsFunc;
                    if (dif < 0)
                    {
                        boundsFunc = Mathf.Max;
                    }
                    else
                    {
                        boundsFunc = Mathf.Min;

                    }
                    tScale.y = boundsFunc(next, m_scaleTarget);
                    scaleObject.localScale = tScale;
                }
            }
        }

        /// <summary>
        /// Sets the state directly without calling Hide, and leaves the renderer and m_doAnimate as
        /// they are.
        /// </summary>
        public void SetHidden()
        {
            // Before Start has run, an unset scaleObject still means this transform.
            Transform t = scaleObject != null ? scaleObject : transform;
            var s = t.localScale;
            s.y = 0f;
            t.localScale = s;
            m_state = State.Hidden;
        }
    }
}
