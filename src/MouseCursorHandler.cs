/*
 * Applies cursorLockMode at start, on every focus change and on every physics step, and hides the
 * cursor only while the mode is Locked.
 */
using UnityEngine;

public class MouseCursorHandler : MonoBehaviour
{
    public CursorLockMode cursorLockMode;

    void Start()
    {
        SetCursorLockState();
    }

    void OnApplicationFocus(bool focus)
    {
        SetCursorLockState();
    }

    void FixedUpdate()
    {
        SetCursorLockState();
    }

    void SetCursorLockState()
    {
        Cursor.lockState = cursorLockMode;
        Cursor.visible = (cursorLockMode != CursorLockMode.Locked);
    }
}
