using CalviLix.Util;
using VelmeLio.Scripts;
using System.Collections;
using UnityEngine;

	/**
	 * Behaviour to change the transform rotation based on the StatePickers active state.
	 * Better to use this than having a const variable associated with the statepicker
	 * to avoid typos or errors.
	 */
public class TransformRotationState : TransformState {
	public void Start() {
		// With no states set, it falls back to two states: upright and turned 180 degrees about z.
		if( states.Length == 0 ) {
			states = new Vector3[2];
			states[0] = Vector3.zero;
			states[1] = new Vector3(0f, 0f, 180f);
		}
	}

	protected override void startStateChange() {
		LeanTween.cancel(gameObject);

		// The goal in the form eulerAngles reads back (0 to 360), so the gap to it can close.
		Vector3 euler = Quaternion.Euler(State).eulerAngles;
		StopAllCoroutines();
		StartCoroutine(cr_rotate(euler, speed));
	}

	private IEnumerator cr_rotate(Vector3 eulerRot, float spd) {
		ULog.Log("Rotate to " + eulerRot);
		Vector3 delta;
		do {
			// The gap is taken between raw Euler angles, so wrap-around (say 350 against 10) makes
			// it turn the long way.
			delta = eulerRot - target.eulerAngles;
			Quaternion qt = target.rotation;
			Vector3 rot = qt.eulerAngles + delta * spd * Time.deltaTime;
			qt.eulerAngles = rot;
			target.rotation = qt;
			yield return null;
		} while(delta.magnitude > 0.01f);

		// The loop stops within 0.01 of the goal, and this sets the exact rotation.
		target.rotation = Quaternion.Euler(eulerRot);

	}
}
