// Stands in for UnityEngine.UI's controls: Selectable (colours, interactable, Select), Button
// (onClick) and InputField (text and its events). A Button clicks, as a tap on it would, through
// OnPointerClick or the host entry Click(): only when it is active, enabled and interactable and
// no CanvasGroup above it turns interaction off.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color32(255, 255, 255, 255),
                    highlightedColor = new Color32(245, 245, 245, 255),
                    pressedColor = new Color32(200, 200, 200, 255),
                    disabledColor = new Color32(200, 200, 200, 128),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f,
                };
            }
        }
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour, ISelectHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] bool m_Interactable = true;

        public Transition transition = Transition.ColorTint;
        public Graphic targetGraphic;
        public SpriteState spriteState;

        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public Animator animator { get { return GetComponent<Animator>(); } }

        /// <summary>Interactable, and no CanvasGroup above (up to one that ignores its parents) says otherwise.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            EventSystem.Select(gameObject);
            OnSelect(new BaseEventData(EventSystem.current));
        }

        public virtual void OnSelect(BaseEventData eventData) {}

        /// <summary>Host entry, not Unity API: whether this is the selected UI object.</summary>
        public bool isSelected { get { return EventSystem.Selected == gameObject; } }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent {}

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick ?? (m_OnClick = new ButtonClickedEvent()); }
            set { m_OnClick = value; }
        }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) { Press(); }

        /// <summary>Host entry, not Unity API: a tap on the button (ignored unless it is active,
        /// enabled and interactable). Returns whether onClick ran.</summary>
        public bool Click()
        {
            if (!IsActive() || !IsInteractable()) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class InputField : Selectable, ISubmitHandler
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }
        public enum CharacterValidation { None = 0, Integer = 1, Decimal = 2, Alphanumeric = 3, Name = 4, EmailAddress = 5 }

        [Serializable] public class SubmitEvent : UnityEvent<string> {}
        [Serializable] public class OnChangeEvent : UnityEvent<string> {}

        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChange = new OnChangeEvent();

        public Text textComponent;
        public Graphic placeholder;
        public int characterLimit;
        public ContentType contentType;
        public InputType inputType;
        public LineType lineType;
        public CharacterValidation characterValidation;
        public TouchScreenKeyboardType keyboardType;
        public bool readOnly;
        public bool shouldHideMobileInput;
        public char asteriskChar = '*';
        public int caretPosition;
        bool m_focused;

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit ?? (m_OnEndEdit = new SubmitEvent()); }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChange ?? (m_OnValueChange = new OnChangeEvent()); }
            set { m_OnValueChange = value; }
        }

        /// <summary>Unity 5.0's name for onValueChanged.</summary>
        public OnChangeEvent onValueChange { get { return onValueChanged; } set { onValueChanged = value; } }

        public bool isFocused { get { return m_focused; } }

        public void ActivateInputField() { m_focused = true; Select(); }

        public void DeactivateInputField()
        {
            if (!m_focused) return;
            m_focused = false;
            onEndEdit.Invoke(m_Text);
        }

        public virtual void OnSubmit(BaseEventData eventData) { DeactivateInputField(); }

        /// <summary>Host entry, not Unity API: the user types the text and finishes editing.</summary>
        public void Type(string value)
        {
            m_focused = true;
            text = value;
            DeactivateInputField();
        }
    }
}
