using UnityEngine;

/// <summary>
/// Steps through a list of vectors (positions, rotations, ...); subclasses move the target to
/// the current one when it changes.
/// </summary>
public abstract class TransformState : MonoBehaviour
{
	public Vector3[] states = new Vector3[0];
	public float speed = 5f;
	/// <summary>
	/// The transform that moves; this object's own when unset.
	/// </summary>
	public Transform target;

	private int m_index;

	public Vector3 State
	{
		get { return states[m_index]; }
	}

	private void Awake()
	{
		if (target == null)
		{
			target = transform;
		}
	}

	/// <summary>
	/// Moves to the next state, after the last one back to the first.
	/// </summary>
	public void NextState()
	{
		if (states.Length == 0)
		{
			return;
		}
		m_index = (m_index + 1) % states.Length;
		startStateChange();
	}

	protected abstract void startStateChange();
}
