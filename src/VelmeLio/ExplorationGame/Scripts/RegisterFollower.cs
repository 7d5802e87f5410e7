using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts
{
    /// <summary>
    /// Makes the main camera follow this object (ClayCamera); the last one to start wins.
    /// </summary>
    public class RegisterFollower : MonoBehaviour
    {
        private void Start()
        {
            ClayCamera.Instance.Register(transform);
        }
    }
}
