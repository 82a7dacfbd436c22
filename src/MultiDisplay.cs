/*
 * At Start, if enabled, activates the second display when one exists, then activates the primary
 * display.
 */
using UnityEngine;

public class MultiDisplay : MonoBehaviour
{
    public bool useMultipleDisplays = true;

    void Start()
    {
        if (useMultipleDisplays)
        {
            InitializeMultiDisplay();
        }
    }

    public void InitializeMultiDisplay()
    {
        if (Display.displays.Length > 1)
            Display.displays[1].Activate();

        Display.displays[0].Activate();
    }
}
