using CalviLix.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.Scripts {

	/**
	 * Behaviour to change the transform position based on the StatePickers active state.
	 * Better to use this than having a const variable associated with the statepicker
	 * to avoid typos or errors.
	 */
	internal class TransformPositionState : TransformState {
		[SerializeField]
		private int m_startPosition;

		// Use this for initialization
		private void Start() {
			RectTransform r = GetComponent<RectTransform>();
			if( r != null) {
				// The start index must be inside states, or this throws before any state change
				// runs.
				r.anchoredPosition3D = states[m_startPosition];
			}
			else {
				target.transform.localPosition = states[m_startPosition];
			}
		}

		protected override void startStateChange() {
			// Stopping first keeps two transitions from pulling toward different states at the
			// same time.
			StopAllCoroutines();
			StartCoroutine(cr_Translate(State, speed));
		}

		/// <summary>
		/// Each frame it moves a fraction of the remaining gap, so the motion eases out and never
		/// lands exactly; it snaps once the gap is under 0.01.
		/// </summary>
		private IEnumerator cr_Translate(Vector3 pos, float speed) {
			ULog.Log("TransformPosition StateChange transition begin", ULog.Verbose.Debug, name);
			RectTransform rt = transform as RectTransform;
			Vector3 delta;
			do {
				if( rt != null) {
					// A RectTransform moves in anchored space, while any other transform moves the
					// target's local position.
					delta = pos - rt.anchoredPosition3D;
					// If speed times deltaTime goes above 1 the step overshoots, and above 2 it
					// moves further away on each frame.
					rt.anchoredPosition3D += delta * Time.deltaTime * speed;
				}
				else {
					delta = pos - target.transform.localPosition;
					target.transform.localPosition += delta * Time.deltaTime * speed;
				}
				yield return null;
			} while (delta.magnitude > 0.01f);
			if( rt != null) {
				rt.anchoredPosition3D = pos;
			}
			else {
				target.transform.localPosition = pos;
			}
			ULog.Log("TransformPosition StateChange transition end", ULog.Verbose.Debug, name);
		}
	}
}
