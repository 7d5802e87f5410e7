using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalviLix.LevelGeneration
{
    /// <summary>
    /// Determines what layer of the grid map should be updated
    /// </summary>
    public enum LayerType
    {
        /// <summary>
        /// Member order fixes the integer values; reordering changes any stored layer number.
        /// </summary>
        Path,
        Room,
        Object,
        Entity
    }
}
