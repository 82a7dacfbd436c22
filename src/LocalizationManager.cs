using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the game's texts from a key=text file in Resources.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager Instance;

    public string textsResource = "localization";

    private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    void Awake()
    {
        Instance = this;
        TextAsset asset = Resources.Load<TextAsset>(textsResource);
        foreach (string line in asset.text.Split('\n'))
        {
            int split = line.IndexOf('=');
            if (split > 0 && !line.StartsWith("#"))
            {
                texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r');
            }
        }
    }

    public string GetLocalizedText(string key)
    {
        return GetLocalizedText(key, true, false, true);
    }

    /// <summary>
    /// convertLineBreaks turns a written \n into a line break; a missing key gives the key itself
    /// when fallbackToKey is set, else an empty string.
    /// </summary>
    public string GetLocalizedText(string key, bool convertLineBreaks, bool toUpper, bool fallbackToKey)
    {
        string text;
        if (!texts.TryGetValue(key, out text))
        {
            text = fallbackToKey ? key : string.Empty;
        }
        if (convertLineBreaks)
        {
            text = text.Replace("\\n", "\n");
        }
        return toUpper ? text.ToUpper() : text;
    }
}
