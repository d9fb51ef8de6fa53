// Stand-in for the engine's UI controls (UnityEngine.UI Selectable, ColorBlock, Button, Slider, InputField, Dropdown,
// ScrollRect): they hold their state; a click on an interactable Button and setting a control's value raise their events.
using System;
using System.Collections.Generic;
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
        public Color selectedColor { get; set; }
        public float colorMultiplier { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f),
            selectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            colorMultiplier = 1f
        };
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        // The engine takes the Graphic on the control's own object when none was assigned.
        public Image image { get => targetImage != null ? targetImage : GetComponent<Image>(); set => targetImage = value; }

        Image targetImage;

        // As in the engine: interactable only while the control and every CanvasGroup above it allow interaction.
        internal bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable) return false;
            return true;
        }

        public void Select()
        {
            // The selection is set directly; the engine calls SetSelectedGameObject, which also
            // sends deselect and select events to the old and new objects.
            if (EventSystem.current != null) EventSystem.current.currentSelectedGameObject = gameObject;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // No mouse-button check is made, as the stub's event data has no button; the engine
            // answers only a left click.
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged { get; } = new SliderEvent();
        public float maxValue { get => max; set { max = value; this.value = current; } }
        public float value
        {
            get => current;
            set
            {
                // The lower bound is fixed at 0 in this stub, where the engine clamps to its
                // settable minValue; with maxValue 1, setting 1.5 gives 1.
                float next = Mathf.Clamp(value, 0f, max);
                if (next == current) return;
                current = next;
                onValueChanged.Invoke(current);
            }
        }

        float max = 1f;
        float current;
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard = 0, Password = 7 }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        public ContentType contentType { get; set; }
        Text m_TextComponent;
        Graphic m_Placeholder;
        // An input field of a scene built without its scene file carries its parts as the editor makes them:
        // its text and its placeholder, each a blank Text child.
        public Text textComponent { get => m_TextComponent = m_TextComponent ?? Part("Text"); set { m_TextComponent = value; } }
        public Graphic placeholder { get => m_Placeholder = m_Placeholder ?? Part("Placeholder"); set { m_Placeholder = value; } }

        Text Part(string name)
        {
            if (!gameObject.sceneBuilt) return null;
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(transform, false);
            return child.AddComponent<Text>();
        }
        public string text
        {
            get => current;
            set
            {
                string next = value ?? "";
                if (next == current) return;
                current = next;
                ForceLabelUpdate();
                onValueChanged.Invoke(current);
            }
        }

        string current = "";

        // The label shows the text, or one '*' per character for a password, as in the engine.
        public void ForceLabelUpdate()
        {
            if (textComponent != null) textComponent.text = contentType == ContentType.Password ? new string('*', current.Length) : current;
        }

        public void ActivateInputField() { }

        public void OnDeselect(BaseEventData eventData) { }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        public DropdownEvent onValueChanged { get; } = new DropdownEvent();
        public List<OptionData> options { get; } = new List<OptionData>();
        public int value
        {
            get => current;
            set
            {
                // The clamp runs before the change check here, so with three options, on index 2,
                // setting 5 raises no event; the engine compares first and raises it with 2.
                int next = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (next == current) return;
                current = next;
                onValueChanged.Invoke(current);
            }
        }

        int current;

        public void AddOptions(List<string> options)
        {
            foreach (string option in options) this.options.Add(new OptionData(option));
        }

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content { get; set; }
        public float scrollSensitivity { get; set; } = 1f;
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();
    }
}
