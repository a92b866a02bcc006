// Stands in for Unity's UI: Text, InputField, Slider, Image (values only, nothing drawn) and RectTransform.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Slider : Behaviour
    {
        [SerializeField] float _maxValue = 1;
        [SerializeField] float _value;

        public float maxValue { get { return _maxValue; } set { _maxValue = value; this.value = _value; } }
        /// <summary>
        /// Clamps from a fixed 0; Unity's Slider has a settable minValue and also fires
        /// onValueChanged.
        /// </summary>
        public float value { get { return _value; } set { _value = Mathf.Clamp(value, 0, _maxValue); } }
    }

    public class Image : Behaviour
    {
        [SerializeField] float _fillAmount = 1;

        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine
{
    public class RectTransform : Component { }
}
