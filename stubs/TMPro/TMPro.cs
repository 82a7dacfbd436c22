// Stand-in for the TextMesh Pro text components: plain state holders. Not game logic.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_ColorGradient : ScriptableObject { }

    public class TMP_Text : Graphic
    {
        public string text = "";
        public TMP_ColorGradient colorGradientPreset;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
