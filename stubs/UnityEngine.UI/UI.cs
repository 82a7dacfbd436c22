// Stand-in for the Unity engine's UI package (UnityEngine.UI) and event system: plain state
// holders for the members the scripts use. Not game logic.
using System.Linq;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public struct ColorBlock
    {
        public Color normalColor, disabledColor;
        public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) }; } }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable { }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// Setting isOn is only a field write here, so unlike Unity it neither turns the group's
        /// other toggles off nor raises onValueChanged.
        /// </summary>
        public bool isOn;
        public ToggleGroup group;
    }

    public class ToggleGroup : Behaviour
    {
        Toggle[] Toggles() { return Engine.SceneObjects().SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this).ToArray(); }
        public bool AnyTogglesOn() { return Toggles().Any(t => t.isOn); }
        public Toggle GetFirstActiveToggle() { return Toggles().FirstOrDefault(t => t.isOn); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}
