using CalviLix.Util;
using TMPro;
using UnityEngine;
using VelmeLio.Entity;

namespace VelmeLio.ExplorationGame.Scripts.UI
{
    /// <summary>
    /// Information about the cell under the cursor: in CellInfo mode a label at the cursor with
    /// the cell's description, in HitChance mode the TargetingPanel for the prepared ability
    /// against that cell.
    /// </summary>
    public class CursorInfoPrinter : Singleton<CursorInfoPrinter>
    {
        public enum InfoMode { None, CellInfo, HitChance }

        private const string LABEL_PREFAB = "Prefabs/SimpleTextBox";
        /// <summary>
        /// The label's distance from the cursor, in pixels.
        /// </summary>
        public Vector2 offset = new Vector2(20, -20);

        private InfoMode m_mode = InfoMode.None;
        private Ability m_ability;
        private Cell m_panelCell;
        private GameObject m_label;
        private TextMeshProUGUI m_text;

        public InfoMode Mode
        {
            get { return m_mode; }
            set
            {
                if (m_mode == value) return;
                if (m_mode == InfoMode.HitChance) hidePanel();
                m_mode = value;
                m_panelCell = null;
                if (m_mode != InfoMode.CellInfo) showLabel(null);
            }
        }

        /// <summary>
        /// The ability the HitChance mode shows.
        /// </summary>
        public void SetAbility(Ability ability)
        {
            m_ability = ability;
            m_panelCell = null;
        }

        private void Update()
        {
            if (m_mode == InfoMode.None) return;

            Cell cell = cellOnCursor();
            if (m_mode == InfoMode.CellInfo)
            {
                showLabel(cell != null ? cell.Describe() : null);
            }
            else if (cell != m_panelCell)
            {
                // The panel is rebuilt only when the cursor moves to another cell.
                m_panelCell = cell;
                TargetingPanel panel = TargetingPanel.Instance;
                if (panel == null) return;
                if (cell == null || m_ability == null) panel.Hide();
                else panel.Show(cell.Entity, m_ability);
            }
        }

        /// <summary>
        /// Null off the map or outside an exploration level.
        /// </summary>
        private Cell cellOnCursor()
        {
            if (Camera.main == null || Level.Instance == null || Level.Instance.Map == null) return null;
            Cell cell = ClayInput.GetCellOnCursor();
            return cell == Cell.NULL ? null : cell;
        }

        private void hidePanel()
        {
            TargetingPanel panel = TargetingPanel.Instance;
            if (panel != null) panel.Hide();
        }

        /// <summary>
        /// Null hides the label. It is made under the scene's "_canvas" when first needed.
        /// </summary>
        private void showLabel(string text)
        {
            if (text == null)
            {
                if (m_label != null) m_label.SetActive(false);
                return;
            }
            if (m_label == null)
            {
                GameObject canvas = GameObject.Find("_canvas");
                if (canvas == null) return;
                m_label = Instantiate(Resources.Load<GameObject>(LABEL_PREFAB), canvas.transform);
                m_label.name = "CursorInfo";
                m_text = m_label.GetComponentInChildren<TextMeshProUGUI>();
            }
            m_label.SetActive(true);
            m_label.transform.position = Input.mousePosition + new Vector3(offset.x, offset.y, 0);
            m_text.text = text;
        }
    }
}
