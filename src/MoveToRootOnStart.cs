/*
 * Detaches its object from any parent at Start, leaving it at the scene root.
 */
using UnityEngine;

public class MoveToRootOnStart : MonoBehaviour
{
    void Start()
    {
        transform.parent = null;
    }
}
