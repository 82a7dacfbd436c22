/*
 * An asset that holds a menu's prefabs, text gradients and button list. SetActiveButton resets the
 * text of every button to the normal gradient, then highlights the button at the given index.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Northwind/UI Elements/Menus/New Game Menu")]
public class GameMenu : ScriptableObject
{
    /// <summary>
    /// MenuButton is a struct, so activeButton holds a copy, but its gameObject field still refers
    /// to the same button object.
    /// </summary>
    public struct MenuButton
    {
        public string buttonText;
        public string methodCallback;
        public GameObject gameObject;
    }

    [Header("Prefab Objects")]
    public GameObject menuCanvasPrefab;
    public GameObject menuButtonPrefab;
    public GameObject activeHighlightMarkerPrefab;

    [Header("Text Gradients")]
    public TMP_ColorGradient buttonGradientNormal;
    public TMP_ColorGradient buttonGradientHighlight;

    public List<MenuButton> menuButtons;

    public MenuButton activeButton;

    public void SetActiveButton(int index)
    {
        for(int i = 0; i < menuButtons.Count; i++)
        {
            menuButtons[i].gameObject.GetComponent<TextMeshProUGUI>().colorGradientPreset = buttonGradientNormal;
        }
        // An index outside 0 to Count-1 throws after the reset loop, leaving every button
        // unhighlighted.
        activeButton = menuButtons[index];
        activeButton.gameObject.GetComponent<TextMeshProUGUI>().colorGradientPreset = buttonGradientHighlight;
    }
}
