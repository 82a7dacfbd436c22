/*
 * Copies a slider's value into the volume of the AudioSource the attribute guarantees.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class MusicScript : MonoBehaviour
{
    public void SetMusicAmount(Slider slider)
    {
        GetComponent<AudioSource>().volume = slider.value;
    }
}
