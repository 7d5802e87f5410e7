/*
 * Rebuilds mouse-over text from the AI controller's status string whenever the Actor on the same
 * GameObject starts or ends a turn.
 */
using VelmeLio.ExplorationGame;
using TMPro;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts.UI {
    public class AIStatusPrinter : MouseOverTextInfoPrinter {

        private Actor m_actor;
        private string print;

        protected override void Start() {
            m_actor = GetComponent<Actor>();
            // Requires an Actor component on this object, because m_actor is used without a null
            // check.
            m_actor.OnTurnEnd += RefreshString;
            m_actor.OnTurnStart += RefreshString;
            base.Start();
        }

        protected override void RefreshString() {
            print = "AI Status:\n";
            print += m_actor.Controller.printStatus();

            Text.text = print;
        }
    }
}
