/*
 * Moves the object along its forward axis by RunSpeed × deltaTime × MotionMultiplier in
 * OnAnimatorMove. Defining that callback stops Unity from applying the animator's own root motion.
 * A "move" value of 0.5 with multiplier 4 gives 2 units per second.
 */
using UnityEngine;

public class RootMotion : MonoBehaviour
{
    private Animator m_animator;
    public Animator Animator {
        get { return m_animator; }
        set { m_animator = value; }
    }
    

    public float MotionMultiplier = 1;

    public float RunSpeed {
        get {
            // Without an animator the speed is 0; otherwise "move" is clamped to the range 0 to 1.
            if(Animator) {
                return Mathf.Max(0.0f,Mathf.Min(Animator.GetFloat("move"),1.0f));
            }
            return 0;
        }
    }
    void Awake()
    {
        Animator = GetComponent<Animator>();
    }

    void OnAnimatorMove() {
        Vector3 position = transform.position;
        Vector3 forward = transform.forward;
        position += forward * RunSpeed * Time.deltaTime * MotionMultiplier;
        transform.position = position;
    }
}
