using UnityEngine;

namespace SolvoNix
{
    public static class LineOfSight
    {
        /// <summary>
        /// True when nothing stands between the point and the target, or the first thing hit is
        /// the target itself or a part of it.
        /// </summary>
        public static bool HasLOS(this Vector3 from, Transform target)
        {
            RaycastHit hit;
            return !Physics.Linecast(from, target.position, out hit) || hit.transform.IsChildOf(target);
        }
    }
}
