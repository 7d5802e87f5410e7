using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts
{
    /// <summary>
    /// Moves its camera after the target, keeping the offset the camera had from the ground point
    /// it looked at when following began.
    /// </summary>
    public class CameraFollower : MonoBehaviour
    {
        /// <summary>
        /// The share of the remaining distance covered per second.
        /// </summary>
        public float smoothing = 5f;

        private Transform m_target;
        private Vector3 m_offset;
        private bool m_hasOffset;

        public Transform Target
        {
            get { return m_target; }
            set
            {
                m_target = value;
                m_hasOffset = false;
            }
        }

        private void LateUpdate()
        {
            if (m_target == null) return;

            if (!m_hasOffset)
            {
                m_offset = transform.position - lookPoint(m_target.position.y);
                m_hasOffset = true;
            }

            Vector3 goal = m_target.position + m_offset;
            transform.position += (goal - transform.position) * Mathf.Min(1f, smoothing * Time.deltaTime);
        }

        /// <summary>
        /// Where the camera's view meets the plane at that height, or right below it when it
        /// looks up or level.
        /// </summary>
        private Vector3 lookPoint(float height)
        {
            Vector3 pos = transform.position;
            Vector3 dir = transform.forward;
            if (dir.y > -0.01f) return new Vector3(pos.x, height, pos.z);
            return pos + dir * ((height - pos.y) / dir.y);
        }
    }
}
