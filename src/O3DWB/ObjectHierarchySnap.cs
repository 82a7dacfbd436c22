using UnityEngine;

namespace O3DWB
{
    public static class ObjectHierarchySnap
    {
        /// <summary>
        ///  A simple function that moves an root object and all its children relative to a destination
        ///  and using a selected pivotPoint as the pivot.
        /// </summary>
        /// <param name="root"> The root object. </param>
        /// <param name="pivotPoint"> The point on the object that will be used as the pivot. </param>
        /// <param name="destPoint"> The destination that the pivot will be moved to. </param>
        public static void Snap(GameObject root, Vector3 pivotPoint, Vector3 destPoint)
        {
            var rootTransform = root.transform;
            // Offset from the pivot to the root; for a root at (2,0,0) with pivot (1,0,0) and
            // destination (5,0,0) the root ends at (6,0,0).
            var displacement = rootTransform.position - pivotPoint; 
            // Children follow because only the root transform is moved.
            rootTransform.position = destPoint + displacement;
        }
    }
}
