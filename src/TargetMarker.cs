/*
 * Shows or hides each direct child of this object, unless the enabled flag is false.
 */
using UnityEngine;

public class TargetMarker : MonoBehaviour
{
    public bool enabled = true;
    public void EnableTargetMarkers(bool value = true)
    {
        // When off, children keep their current state, whether showing or hiding was asked.
        if(!enabled){
            return;
        }
        foreach (Transform theLine in transform)
        {
            theLine.gameObject.SetActive(value);
        }
    }
}
