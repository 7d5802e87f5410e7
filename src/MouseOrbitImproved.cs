/*
 * Orbits the camera around a target. Update tracks the right-button drag state and the scroll
 * zoom, then LateUpdate turns mouse motion into yaw x and pitch y and places the camera behind the
 * target.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitImproved : MonoBehaviour
{
	public Transform target;
	public float distance = 5.0f;
	public float xSpeed = 120.0f;
	public float ySpeed = 120.0f;

	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;

	public float distanceMin = .5f;
	public float distanceMax = 15f;

	public bool mouseDrag = true;
	private bool m_active = true;

	private Rigidbody rigidbody;

	private float x = 0.0f;
	private float y = 0.0f;

	// Use this for initialization
	void Start ()
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;

		rigidbody = GetComponent<Rigidbody>();

		// Make the rigid body not change rotation
	   	if (rigidbody != null)
	   	{
			rigidbody.freezeRotation = true;
		}

		if (target != null)
		{
			orbit();
        }
	}

	void Update()
	{
		if (mouseDrag)
		{
			// With mouseDrag off, m_active is never changed and stays true, so the camera orbits
			// on any mouse movement.
			if (Input.GetMouseButton(1))
			{
				m_active = true;
			}
			else
			{
				m_active = false;
			}
		}

		// Scroll is scaled by 5, so 0.1 of scroll moves 0.5 closer, then distance is clamped to
		// its limits.
		distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);
	}

	void LateUpdate ()
	{
		if (target && m_active)
		{
			orbit();
		}
	}

	private void orbit()
	{
		x += Input.GetAxis("Mouse X") * xSpeed * distance * 0.02f;
		y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

		y = ClampAngle(y, yMinLimit, yMaxLimit);

		Quaternion rotation = Quaternion.Euler(y, x, 0);

		RaycastHit hit;
		if (Physics.Linecast(target.position, transform.position, out hit))
		{
			// A collider between target and camera shortens distance by the target-to-hit length,
			// and the field keeps this until the next Update clamp.
			distance -= hit.distance;
		}
		Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
		Vector3 position = rotation * negDistance + target.position;

		transform.rotation = rotation;
		transform.position = position;
	}


	public static float ClampAngle(float angle, float min, float max)
	{
		// Wraps by one turn at most before clamping: -370 becomes -10, which lies inside the
		// default range.
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp(angle, min, max);
	}
}
