using CalviLix.Util;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts
{
    /// <summary>
    /// Keeps the follow target of the main camera. FollowTarget is the camera's CameraFollower,
    /// added to whichever camera is main; it follows only while enabled.
    /// </summary>
    public class ClayCamera : Singleton<ClayCamera>
    {
        private Transform m_target;
        private CameraFollower m_follower;

        /// <summary>
        /// Null while there is no main camera.
        /// </summary>
        public CameraFollower FollowTarget => findFollower();

        public void Register(Transform target)
        {
            m_target = target;
            CameraFollower follower = findFollower();
            if (follower != null) follower.Target = target;
        }

        private void Update()
        {
            // A new main camera (after a scene change) gets a follower as soon as there is a target.
            if (m_target != null) findFollower();
        }

        private CameraFollower findFollower()
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            if (m_follower == null || m_follower.gameObject != cam.gameObject)
            {
                m_follower = cam.GetComponent<CameraFollower>();
                if (m_follower == null) m_follower = cam.gameObject.AddComponent<CameraFollower>();
                m_follower.Target = m_target;
            }
            return m_follower;
        }
    }
}
