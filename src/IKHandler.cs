/*
 * Fades both hands' inverse kinematics position weight between 0 and 1 over armAnimDuration
 * seconds, driven by the animateArmWeight flag. In each IK pass, both hands are pulled toward the
 * two goal objects' positions at that weight.
 */
using UnityEngine;

public class IKHandler: MonoBehaviour
{

    public float armWeight = 0.0f;

    [SerializeField]
    private float m_armWeightGoal = 0.0f;
 
    public GameObject IKGoalRightHand;
    public GameObject IKGoalLeftHand;

    private Animator m_animator;

    public bool animateArmWeight = false;
    private LTDescr m_armAnim;
    public float armAnimDuration = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        m_animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Check if we need to fade weights in or out
        if (this.animateArmWeight) {
            m_armWeightGoal = 1.0f;
        }
        else {
            m_armWeightGoal = 0.0f;
        }
        // The goal is only ever 0 or 1, so clamping at those ends lands the weight exactly on it
        // and stops further stepping.
        if (armWeight != m_armWeightGoal) {
            float diff = m_armWeightGoal - armWeight;
            // The step is a fixed rate of 1/armAnimDuration per second toward the goal. For
            // example, a duration of 2 at a 0.02 s frame gives 0.01.
            diff = (1.0f / armAnimDuration ) * Time.deltaTime * Mathf.Sign(diff);
            if (armWeight + diff >= 1.0f) {
                armWeight = 1.0f;
            } else if (armWeight + diff <= 0.0f) {
                armWeight = 0.0f;
            } else { 
                armWeight += diff;
            }
            
        }
    }

    private void OnAnimatorIK(int layerIndex)
    {
        // Called by the Animator during its IK pass, so the Animator fetched in Start and both
        // goal objects must be present.
        m_animator.SetIKPositionWeight(AvatarIKGoal.RightHand, armWeight);
        m_animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, armWeight);
        m_animator.SetIKPosition(AvatarIKGoal.RightHand,IKGoalRightHand.transform.position);
        m_animator.SetIKPosition(AvatarIKGoal.LeftHand,IKGoalLeftHand.transform.position);
    }
}
