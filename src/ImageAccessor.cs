/*
 * Exposes one Image; DamageReceiver reads it from a spawned health bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAccessor : MonoBehaviour
{
    public Image image;

}
