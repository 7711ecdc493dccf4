// Stands in for UnityEngine.UI's controls: Selectable (colours, interactable, Select), Button
// (onClick) and InputField (text and its events). A Button clicks, as a tap on it would, through
// the host entry Click(): only when it is active, enabled and interactable and no CanvasGroup
// above it turns interaction off.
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

    public class Selectable : UIBehaviour
    {
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] bool m_Interactable = true;

        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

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
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent {}

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick ?? (m_OnClick = new ButtonClickedEvent()); }
            set { m_OnClick = value; }
        }

        /// <summary>Host entry, not Unity API: a tap on the button (ignored unless it is active,
        /// enabled and interactable). Returns whether onClick ran.</summary>
        public bool Click()
        {
            if (!IsActive() || !IsInteractable()) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> {}

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChange = new OnChangeEvent();

        public Text textComponent;
        public int characterLimit;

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

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChange ?? (m_OnValueChange = new OnChangeEvent()); }
            set { m_OnValueChange = value; }
        }
    }
}
