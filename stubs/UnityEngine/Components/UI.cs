// Stand-in for Unity's UnityEngine.UI widgets: Graphic (colour), Text, Image (sprite, fill),
// Button, Toggle (interactable; isOn firing onValueChanged on a change), ScrollRect and
// GridLayoutGroup. They hold state only; nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Widgets that only hold state; setting a Toggle's isOn to a new value runs its onValueChanged
    /// listeners, and nothing is drawn or laid out.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Filled }

        private float fillAmount_ = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; } = Type.Simple;
        public float fillAmount { get { return fillAmount_; } set { fillAmount_ = Mathf.Clamp01(value); } }
    }

    /// <summary>
    /// Button here has no members, so no onClick event, unlike Unity's Button.
    /// </summary>
    public class Button : MonoBehaviour { }

    public class Toggle : MonoBehaviour
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool isOn_;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool interactable { get; set; } = true;

        public bool isOn
        {
            get { return isOn_; }
            set
            {
                if (isOn_ == value) return;
                isOn_ = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public int constraintCount { get; set; } = 2;
    }
}
