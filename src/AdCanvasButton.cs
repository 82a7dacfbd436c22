/*
 * Button handlers for the ad canvas: opening raises the UI manager's display event with true,
 * while closing first waits for buttonAudio to stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AdCanvasButton : MonoBehaviour
{
    public AudioSource buttonAudio;

    private void Awake()
    {
    }

    public void OnButtonDown()
    {
        LocalGame.uiManager.eventDisplayAdCanvas.Invoke(true);
    }

    public void OnBackButtonDown()
    {
        StartCoroutine(WaitForAudio());
    }

    IEnumerator WaitForAudio()
    {
        // Checks again each frame until the clip stops playing.
        while (buttonAudio.isPlaying)
        {
            yield return null;
        }

        LocalGame.uiManager.HideAdCanvas();
    }
}
