// Stand-in for UnityEngine.UI: the components as data (texts, images, buttons and their events),
// so a host can show and click them.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public struct ColorBlock
    {
        public Color disabledColor;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool mison;
        public bool isOn
        {
            get { return mison; }
            set { if (mison != value) { mison = value; onValueChanged.Invoke(value); } }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public string text = string.Empty;
        public SubmitEvent onEndEdit = new SubmitEvent();
        /// <summary>
        /// Does nothing here; Unity's version focuses the field for typing.
        /// </summary>
        public void ActivateInputField() { }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// A plain field here, so setting it scrolls nothing, unlike Unity's ScrollRect.
        /// </summary>
        public float verticalNormalizedPosition = 1f;
        public RectTransform content;
    }
}
