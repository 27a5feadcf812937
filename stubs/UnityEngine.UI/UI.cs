// Stand-in for UnityEngine.UI and UnityEngine.EventSystems: widgets hold their values so they can be read.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; public float fillAmount = 1; }
    /// <summary>
    /// Setting text or value here fires no onValueChanged, unlike Unity UI; only Type and Move do.
    /// </summary>
    public class InputField : Behaviour
    {
        string value = "";
        public Action<string> onValueChanged;
        public string text { get => value; set { this.value = value ?? ""; } }
        public void Type(string s) { text = s; onValueChanged?.Invoke(s); }
    }
    public class Slider : Behaviour
    {
        public float value;
        public Action<float> onValueChanged;
        public void Move(float v) { value = v; onValueChanged?.Invoke(v); }
    }
    public class ScrollRect : Behaviour { public float horizontalNormalizedPosition; }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}
