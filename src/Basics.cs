using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour
{
    public Transform cubeA, cubeB;

	void Start () {
        // Turns off recycling, turns on safe mode, and logs only errors.
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // SetRelative makes the end point an offset from the start, and -1 loops it back and forth
        // forever.
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1,LoopType.Yoyo);

        // Same as above but with additional lambda support, so you don't need to store the Tweener reference.
        // Note that you can tween any type of variable (even your custom ones) 
        // as long as you know how to apply those values in the lambda setter
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1,LoopType.Yoyo);


    }




}
