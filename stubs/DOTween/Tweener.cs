// Stand-in for DG.Tweening.Tweener (DOTween): a tween of one value from where it is to an end value.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
    }
}
