using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalviLix.LevelGeneration;
using VelmeLio.Core;
using UnityEngine.SceneManagement;

namespace VelmeLio.UINew
{
    //interface for elements which extend the UI canvas on the Save/Load screen
    internal interface IBarItem
    {
        //this is called by the manager when activated
        void Init();
    }
}
