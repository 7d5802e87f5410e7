/*
 * A text popup that follows a world position on screen while drifting away from it. Run starts a
 * coroutine that picks a random direction within randomAngle around direction and a random speed.
 * The coroutine then moves the text by a growing offset each frame while slowing it down, starts a
 * one-second alpha fade once fadeStart seconds have passed, and calls onComplete when duration
 * runs out. Parameters must be set before Text and Run, because Text reads Parameters.color and
 * Run does not animate without them.
 */
using CalviLix.Util;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VelmeLio.ExplorationGame.Scripts.UI
{
    class FloatingText : MonoBehaviour
    {
        public Params Parameters { get => m_params; internal set { m_params = value; } }

        private Params m_params;
        private TextMeshProUGUI m_text;
        /// <summary>
        /// Prefab path the printer hands to its recycler.
        /// </summary>
        internal static readonly string PREFAB = "Prefabs/UI/FloatingText";
        /// <summary>
        /// World position the popup follows each frame.
        /// </summary>
        private Vector3 m_pos;

        public class Params
        {
            public Color color;
            /// <summary>
            /// Movement is added to a screen-space position, so speed, speedVariation and
            /// deceleration are in screen units per second.
            /// </summary>
            public float speed = 100f;
            public float speedVariation = 40;
            public Vector2 direction = Vector2.up;
            public float deceleration = 40;
            /// <summary>
            /// Total spread in degrees around direction; 100 allows up to 50 degrees either way.
            /// </summary>
            public float randomAngle = 100;
            public float duration = 3;
            /// <summary>
            /// Seconds after the start at which the fade begins.
            /// </summary>
            public float fadeStart = 2;

            /// <summary>
            /// Added in world space to the target position before it is projected to the screen.
            /// </summary>
            public Vector3 offset = new Vector2(0, 0.5f);
        }

        private void Awake()
        {
            m_text = GetComponentInChildren<TextMeshProUGUI>();
        }

        public string Text
        {
            get
            {
                if (m_text == null)
                {
                    m_text = GetComponentInChildren<TextMeshProUGUI>();
                }
                if (m_text != null)
                {
                    return m_text.text;
                }
                return "?";
            }

            set
            {
                if (m_text == null)
                {
                    m_text = GetComponentInChildren<TextMeshProUGUI>();
                }
                if (m_text != null)
                {
                    // Resetting the vertex color to white restores full alpha after an earlier
                    // fade, so a recycled popup is visible again and the rich-text color alone
                    // sets the hue.
                    m_text.color = Color.white;
                    m_text.text = (new ColorizedString(value, Parameters.color).ToColorRichText());
                }

            }
        }

        public Vector3 TargetPosition { get => m_pos; internal set => m_pos = value; }

        internal void Run(System.Action onComplete)
        {
            if (m_params != null)
            {

                StartCoroutine(AnimateMove(Parameters, onComplete));
            }
            else
            {
                Debug.LogError("No params");
            }
        }

        private IEnumerator AnimateMove(Params p, System.Action onComplete)
        {
            // For example, randomAngle 100 gives an angle between -50 and 50 degrees, applied as a
            // rotation about the z axis.
            float angle = Random.Range(-p.randomAngle / 2, p.randomAngle / 2);
            Vector3 dir = p.direction;
            dir = Quaternion.AngleAxis(angle, Vector3.forward) * dir;

            float time = p.duration;

            // With the defaults, the speed falls between 60 and 140.
            float speed = (p.speed + Random.Range(-p.speedVariation, p.speedVariation));

            bool fade = false;

            // Waits one frame before the first move.
            yield return null;

            Vector3 offset = Vector3.zero;
            while (time > 0)
            {
                // Projected again every frame, so the popup stays with the target as the camera
                // moves.
                Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, TargetPosition + Parameters.offset);
                offset += dir * speed * Time.deltaTime;
                transform.position = screenPos + offset;
                time -= Time.deltaTime;

                // Clamped at zero. With the defaults, a speed of 100 stops after 2.5 seconds.
                speed = Mathf.Max(speed - p.deceleration * Time.deltaTime, 0);

                // Elapsed time is duration minus remaining time. With the defaults, the fade
                // starts at 2 seconds and its one-second tween ends as the 3-second duration ends.
                if (p.duration - time >= p.fadeStart && fade == false)
                {
                    ULog.Log("Start Fade at time: " + time);
                    fade = true;
                    LeanTween.value(1, 0, 1).setOnUpdate((float f) =>
                    {
                        Color c = m_text.color;
                        c.a = f;
                        m_text.color = c;
                    });

                }

                yield return null;
            }
            onComplete?.Invoke();
        }
    }
}
