/*
 * Registers itself on the shared UIManager in Awake, which must already be set.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public Canvas MainMenuCanvas;

    void Awake()
    {
        LocalGame.uiManager.mainMenu = this;
    }
}
