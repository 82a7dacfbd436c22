using UnityEngine;

/// <summary>
/// Counts a duration down to zero in Update.
/// </summary>
public class SimpleCountdownTimer : MonoBehaviour
{
    public float duration = 60f;

    private float remaining;

    void Awake()
    {
        remaining = duration;
    }

    void Update()
    {
        remaining = Mathf.Clamp(remaining - Time.deltaTime, 0f, duration);
    }

    public float RemainingSeconds()
    {
        return remaining;
    }

    /// <summary>
    /// 1 at the start, 0 when the time is up.
    /// </summary>
    public float RemainingTimerPercent()
    {
        return duration > 0 ? remaining / duration : 0f;
    }

    /// <summary>
    /// Formats minutes, seconds and hundredths with the given format.
    /// </summary>
    public string RemainingTimeString(string format)
    {
        int hundredths = (int)(remaining * 100f);
        return string.Format(format, hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
    }
}
