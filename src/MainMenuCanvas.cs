using UnityEngine;

public class MainMenuCanvas : MonoBehaviour
{
    void Awake()
    {
        LocalGame.uiManager.mainMenuCanvas = this;
    }

    /// <summary>
    /// Shows the menu canvas again.
    /// </summary>
    public void ResetMainMenuCanvas()
    {
        GetComponent<Canvas>().enabled = true;
    }
}
