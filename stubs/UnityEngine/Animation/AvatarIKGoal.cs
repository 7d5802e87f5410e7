// Stand-in for UnityEngine.AvatarIKGoal (Unity engine): the limbs an Animator's IK can reach with.
namespace UnityEngine
{
    public enum AvatarIKGoal
    {
        LeftHand,

        RightHand
    }
}
