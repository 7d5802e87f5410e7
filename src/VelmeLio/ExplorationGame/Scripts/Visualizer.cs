/*
 * Two requests, a target line and an area, are kept side by side with their own origins.
 * VisualizeTargetLine and VisualizeAoe only record them and reset the cached cursor cell, and the
 * drawing happens in Update, into two overlay tile sets created on first use. StopAllVisualization
 * drops both requests and wipes both sets. Both abilities are cast to CombatAbilityData when
 * drawn.
 */
using CalviLix.Util;
using UnityEngine;
using VelmeLio.DataObjects;

namespace VelmeLio.ExplorationGame.Scripts
{
    /// <summary>
    /// Shows where a prepared ability would go: the line from its origin to the cell under the
    /// cursor (red where it can't reach), and the area it would hit around that cell. Redrawn
    /// when the cursor moves to another cell.
    /// </summary>
    public class Visualizer : Singleton<Visualizer>
    {
        public Color lineColor = new Color(1f, 0.9f, 0.2f, 0.35f);
        public Color blockedColor = new Color(1f, 0.15f, 0.1f, 0.35f);
        public Color aoeColor = new Color(1f, 0.45f, 0f, 0.35f);

        private AbilityData m_lineAbility;
        private Cell m_lineOrigin;
        private AbilityData m_aoeAbility;
        private Cell m_aoeOrigin;
        /// <summary>
        /// Reset to null by each request and by StopAllVisualization, so the next Update compares
        /// the cursor against null instead of against the last cell drawn for.
        /// </summary>
        private Cell m_cursorCell;

        private OverlayTileDrawing.OverlayTile.Set m_lineSet;
        private OverlayTileDrawing.OverlayTile.Set m_aoeSet;

        public void VisualizeTargetLine(AbilityData ability, Cell origin)
        {
            m_lineAbility = ability;
            m_lineOrigin = origin;
            m_cursorCell = null;
        }

        public void VisualizeAoe(AbilityData ability, Cell origin)
        {
            m_aoeAbility = ability;
            m_aoeOrigin = origin;
            m_cursorCell = null;
        }

        public void StopAllVisualization()
        {
            m_lineAbility = null;
            m_aoeAbility = null;
            m_cursorCell = null;
            if (m_lineSet != null) m_lineSet.ClearAll();
            if (m_aoeSet != null) m_aoeSet.ClearAll();
        }

        private void Update()
        {
            // Returning before reading the cursor means the overlay sets are not created until the
            // first request.
            if (m_lineAbility == null && m_aoeAbility == null) return;
            if (Camera.main == null || Level.Instance == null || Level.Instance.Map == null) return;

            Cell cell = ClayInput.GetCellOnCursor();
            // On the same cell as last frame, the drawn tiles still hold, so nothing is cleared or
            // redrawn.
            if (cell == m_cursorCell) return;
            m_cursorCell = cell;

            if (m_lineSet == null) m_lineSet = OverlayTileDrawing.Instance.CreateOverlayTileSet();
            if (m_aoeSet == null) m_aoeSet = OverlayTileDrawing.Instance.CreateOverlayTileSet();
            // Both sets are cleared before the Cell.NULL check, so moving the cursor off the map
            // leaves no tiles drawn.
            m_lineSet.ClearAll();
            m_aoeSet.ClearAll();
            if (cell == Cell.NULL) return;

            // No line is drawn while the cursor is on the origin itself, but the area is still
            // drawn there.
            if (m_lineAbility != null && cell != m_lineOrigin)
            {
                drawLine(m_lineAbility, m_lineOrigin, cell);
            }
            if (m_aoeAbility != null)
            {
                drawArea(m_aoeAbility, m_aoeOrigin, cell);
            }
        }

        /// <summary>
        /// The line runs until a cell that blocks sight or the ability's range.
        /// </summary>
        private void drawLine(AbilityData ability, Cell origin, Cell target)
        {
            float range = ((CombatAbilityData)ability).range;
            // UsableFor picks one color for the whole line, so an unusable target turns every
            // drawn cell red, not only the cells past an obstacle.
            Color color = ability.UsableFor(origin, target) ? lineColor : blockedColor;
            foreach (Cell c in origin.LineCastAll(target.Position, x => !x.IsBlockingLOS, range, true))
            {
                m_lineSet.Draw(c, color);
            }
        }

        private void drawArea(AbilityData ability, Cell origin, Cell target)
        {
            foreach (Cell c in ((CombatAbilityData)ability).GetAreaEffectCells(target, origin))
            {
                m_aoeSet.Draw(c, aoeColor);
            }
        }
    }
}
