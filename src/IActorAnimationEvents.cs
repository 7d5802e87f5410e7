using UnityEngine;

/// <summary>
/// Unity animation events find these methods by name, so renaming one breaks the clips that call
/// it.
/// </summary>
public interface IActorAnimationEvents
{
    void OnAnimFinished(int animation);
    void OnStep();

    /// <summary>
    /// Method that is ran by actor animation events when attacking. This is used to activate hitboxes
    /// during actor attack animations.
    /// </summary>
    /// <param name="animation"></param>
    void OnAttackHit(string animation);
}
