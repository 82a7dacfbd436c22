using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While doBlink is set, toggles the graphic's visibility every blinkInterval seconds.
/// </summary>
public class BlinkComponent : MonoBehaviour
{
    public bool doBlink;
    public float blinkInterval = 0.25f;

    private float timer;
    private Graphic graphic;

    void Awake()
    {
        graphic = GetComponent<Graphic>();
    }

    void Update()
    {
        if (!doBlink)
        {
            timer = 0f;
            graphic.enabled = true;
            return;
        }

        timer += Time.deltaTime;
        if (timer >= blinkInterval)
        {
            timer = 0f;
            graphic.enabled = !graphic.enabled;
        }
    }
}
