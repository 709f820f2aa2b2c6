// Stand-in for UnityEngine.UI (uGUI): plain state the code sets and reads; buttons and toggles call their listeners; not Unity's code.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);

        /// <summary>
        /// Image here does not override this, so no Graphic ever changes size; Unity's Image sets
        /// its RectTransform to the sprite's native size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public Image image { get; set; }

        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => _onClick;

        internal override void OnCloned()
        {
            base.OnCloned();
            _onClick = new ButtonClickedEvent();
        }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable
    {
        private ToggleEvent _onValueChanged = new ToggleEvent();
        private bool _isOn;

        public ToggleEvent onValueChanged => _onValueChanged;

        /// <summary>
        /// A change of value calls the onValueChanged listeners.
        /// </summary>
        public bool isOn
        {
            get
            {
                return _isOn;
            }
            set
            {
                if (_isOn == value)
                {
                    return;
                }

                _isOn = value;
                _onValueChanged.Invoke(value);
            }
        }

        internal override void OnCloned()
        {
            base.OnCloned();
            _onValueChanged = new ToggleEvent();
        }

        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }

    public class InputField : Selectable
    {
        public Text textComponent { get; set; }

        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public Vector2 velocity { get; set; }

        public bool inertia { get; set; } = true;

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;
    }
}
