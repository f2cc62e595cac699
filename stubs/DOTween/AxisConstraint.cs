// Stand-in for DOTween's AxisConstraint.
namespace DG.Tweening
{
    public enum AxisConstraint
    {
        None = 0,
    }
}
