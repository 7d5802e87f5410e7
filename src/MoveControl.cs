// MoveControl.cs
using UnityEngine;

public class MoveControl : MonoBehaviour
{   
    void Start() {}
    /// <summary>
    /// Unity calls this every frame, but key presses are read only while
    /// VelmeLio.Game.DeveloperMode is true.
    /// </summary>
    void Update() 
    {
        if (VelmeLio.Game.DeveloperMode)
        {
            if (Input.GetKeyDown(KeyCode.F11)) 
            {
            	// F11 takes precedence over F10; the looked-up cell may be null, so it is checked.
            	var cell = VelmeLio.ExplorationGame.Scripts.ClayInput.GetCellOnCursor();
                if(cell != null)
                {

                }
            } 
            else if (Input.GetKeyDown(KeyCode.F10)) 
            { 

            }
        }
    }
}
