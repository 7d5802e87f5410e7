/*
 * Builds and plays one DOTween sequence on the target when the component starts, combining move,
 * rotate and scale steps into a yoyo loop.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;

	// Use this for initialization
	void Start ()
    {
        Sequence sequence = DOTween.Sequence();

        // Duration() is read after both appends, so the relative X move inserted at time 0 spans
        // the full 2 seconds.
        sequence
            .Append( target.DOMoveY( 2, 1 ) )
            .Join( target.DORotate( new Vector3( 0, 135, 0 ), 1 ) )
            .Append( target.DOScaleY( .2f, 1f ) )
            .Insert( 0, target.DOMoveX( 4, sequence.Duration() ).SetRelative() )
            .SetLoops( 4, LoopType.Yoyo );
	}
}
