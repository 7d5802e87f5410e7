/*
 * Shows the text only while the cursor is over the map cell that contains this object, or at all
 * times if alwaysEnable is set. Visibility is left unchanged while no map is loaded.
 */
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts.UI
{
    public abstract class MouseOverTextInfoPrinter : TextInfoPrinter
    {
        protected override void Update()
        {
            base.Update();
            Cell c = ClayInput.GetCellOnCursor();
            if (Level.Instance.Map != null)
            {
                if (alwaysEnable)
                {
                    setVisible(true);
                }
                else if (c == Level.Instance.Map.GetCell(new Vector2Int((int)(transform.position.x + 0.5f), (int)(transform.position.z + 0.5f))))
                {
                    setVisible(true);
                }
                else
                {
                    setVisible(false);
                }
            }
        }

        /// <summary>
        /// Empty, so subclasses supply the text themselves.
        /// </summary>
        protected override void RefreshString()
        {
        }
    }
}
