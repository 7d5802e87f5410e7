/*
 * Shows an actor's grid, world and entity positions, target cell, distance to that cell and move
 * queue size as mouse-over text, refreshed every quarter second.
 */
using VelmeLio.ExplorationGame;
using System.Collections;
using TMPro;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts.UI {
    public class ActorStatsPrinter : MouseOverTextInfoPrinter {

        Actor m_actor;

        protected override void Start() {

            m_actor = GetComponent<Actor>();
            // The coroutine's first refresh runs synchronously inside StartCoroutine, before
            // base.Start.
            StartCoroutine(Refresh(.25f));
            base.Start();
        }
        /// <summary>
        /// Loops until Unity stops the coroutine with its object.
        /// </summary>
        protected IEnumerator Refresh(float interval) {
            while (true) {
                RefreshString();
                yield return new WaitForSeconds(interval);

            }
        }
        protected override void RefreshString() {
            var sb = "Position".PadRight(12) + m_actor.ActualPositionCell.Position;
            sb += "\nWorldPos".PadRight(12) + transform.position;
            sb += "\nEntityPos".PadRight(12) + m_actor.Entity.Position;
            sb += "\nTargetCell".PadRight(12) + (m_actor.TargetCell == null ? "NULL" : m_actor.TargetCell.Position.ToString());
            // The distance is reported as 0 when there is no target cell.
            float dist = m_actor.TargetCell == null ? 0 : (m_actor.TargetCell.WorldPosition - transform.position).magnitude;
            sb += "\nDistance: ".PadRight(12) + dist;
            sb += "\nMoveQueue: ".PadRight(12) + m_actor.MoveQueueSize;
            // Skips writing while Text is unset.
            if (Text != null)
                Text.text = sb;
        }
    }
}
