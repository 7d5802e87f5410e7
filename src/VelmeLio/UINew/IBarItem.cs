using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalviLix.LevelGeneration;
using UnityEngine.SceneManagement;

namespace VelmeLio.UINew
{
    //interface for elements which extend the UI canvas on the Save/Load screen
    /// <summary>
    /// Prefabs spawned into bars must have a component that implements this, or the GetComponent
    /// call returns null and Init throws.
    /// </summary>
    public interface IBarItem
    {
        //this is called by the manager when activated
        void Init();
    }
}
