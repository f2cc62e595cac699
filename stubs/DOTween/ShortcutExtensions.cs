// Stand-in for DOTween's shortcuts on a Transform: a tween ends at once where it would end.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOMove(this Transform target, Vector3 endValue, float duration)
        {
            target.position = endValue;
        }

        /// <summary>The stand-in Transform keeps no facing, so there is nothing to turn.</summary>
        public static void DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint, Vector3? up)
        {
        }
    }
}
