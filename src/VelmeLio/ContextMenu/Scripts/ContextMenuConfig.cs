/*
 * Copies inspector settings into ContextMenu's static options during Awake, so menus created
 * afterwards use this canvas, fade setting and dismiss rules.
 */
using UnityEngine;

namespace VelmeLio.ContextMenu.Scripts
{
    public class ContextMenuConfig : MonoBehaviour
    {
        public Canvas canvas;
        public bool autoFade;
        public float autoFadeDuration = 5f;
        public bool clickOutsideDismiss = true;
        public bool altClickInsideDismiss = true;

        private void Awake()
        {

            // An unassigned canvas here makes MenuCanvas fall back to the first Canvas in the
            // scene.
            ContextMenu.MenuCanvas = canvas;
            ContextMenu.AutoFade = autoFade;
            ContextMenu.AutoFadeDuration = autoFadeDuration;
            ContextMenu.ClickPrimaryOutsideDismiss = clickOutsideDismiss;
            ContextMenu.CLickSecondaryInsideDismiss = altClickInsideDismiss;
        }
    }
}
