using UnityEngine;

/// <summary>
/// Plays its clip once, then destroys itself.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class OneShotAudio : MonoBehaviour
{
    private AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.Play();
    }

    void Update()
    {
        if (!audioSource.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
