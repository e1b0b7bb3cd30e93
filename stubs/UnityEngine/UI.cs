// Stand-in for UnityEngine.UI (the Unity engine is not on this machine): plain holders of the values
// and events of Text, Image, Button, Toggle, InputField, Dropdown, Slider and the layout components.
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        Color graphicColor = Color.white;
        public Color color { get { return graphicColor; } set { graphicColor = value; } }
    }

    public class Text : Graphic
    {
        string value = "";
        public string text { get { return value; } set { this.value = value ?? ""; } }
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        /// <summary>Setting a new value invokes onValueChanged.</summary>
        public bool isOn {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        string value = "";
        ContentType type = ContentType.Standard;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        /// <summary>The label showing the value (a child "Text").</summary>
        public Text textComponent { get; set; }
        /// <summary>Shown while empty (a child "Placeholder" Text).</summary>
        public Graphic placeholder { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public int characterLimit { get; set; }
        public LineType lineType { get; set; }

        public ContentType contentType {
            get { return type; }
            // In this stub a content type changes only characterValidation; Unity also sets the
            // keyboard type and other input settings to match it.
            set {
                type = value;
                switch (value) {
                    case ContentType.IntegerNumber: case ContentType.Pin: characterValidation = CharacterValidation.Integer; break;
                    case ContentType.DecimalNumber: characterValidation = CharacterValidation.Decimal; break;
                    case ContentType.Alphanumeric: characterValidation = CharacterValidation.Alphanumeric; break;
                    case ContentType.Name: characterValidation = CharacterValidation.Name; break;
                    case ContentType.EmailAddress: characterValidation = CharacterValidation.EmailAddress; break;
                    case ContentType.Custom: break;
                    default: characterValidation = CharacterValidation.None; break;
                }
            }
        }

        /// <summary>Setting a new value updates the label and invokes onValueChanged.</summary>
        public string text {
            get { return value; }
            set {
                value = value ?? "";
                if (this.value == value) return;
                this.value = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Adding an InputField here creates its own Text and Placeholder children; in Unity,
        /// AddComponent creates no children and these references stay unset until assigned.
        /// </summary>
        internal override void OnAttached() {
            var label = new GameObject("Text", gameObject.inScene);
            label.transform.SetParent(transform, false);
            textComponent = label.AddComponent<Text>();
            var ph = new GameObject("Placeholder", gameObject.inScene);
            ph.transform.SetParent(transform, false);
            placeholder = ph.AddComponent<Text>();
        }

        /// <summary>What typing the text would leave: characters allowed by the validation, up to the limit.</summary>
        internal string Validate(string input) {
            var sb = new StringBuilder();
            foreach (char c in input ?? "") {
                if (characterLimit > 0 && sb.Length >= characterLimit) break;
                bool ok;
                switch (characterValidation) {
                    case CharacterValidation.Integer: ok = char.IsDigit(c) || (c == '-' && sb.Length == 0); break;
                    case CharacterValidation.Decimal: ok = char.IsDigit(c) || (c == '-' && sb.Length == 0) || (c == '.' && !sb.ToString().Contains(".")); break;
                    case CharacterValidation.Alphanumeric: ok = char.IsLetterOrDigit(c); break;
                    // Name accepts letters, spaces and apostrophes just as typed; Unity's Name
                    // validation also changes letter case at the start of words.
                    case CharacterValidation.Name: ok = char.IsLetter(c) || c == ' ' || c == '\''; break;
                    // Any non-whitespace character passes as an email character here, while Unity
                    // accepts only letters, digits and a set of symbols.
                    case CharacterValidation.EmailAddress: ok = !char.IsWhiteSpace(c); break;
                    default: ok = true; break;
                }
                if (ok) sb.Append(c);
            }
            return sb.ToString();
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        int selected;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        /// <summary>Shows the chosen option (a child "Label" Text).</summary>
        public Text captionText { get; set; }

        /// <summary>Clamped to the options; a new value refreshes the caption and invokes onValueChanged.</summary>
        public int value {
            get { return selected; }
            set {
                if (options.Count == 0 || value == selected) return;
                selected = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(selected);
            }
        }

        /// <summary>
        /// Creates the Label child for captionText on attach, which Unity's AddComponent does not
        /// do.
        /// </summary>
        internal override void OnAttached() {
            var label = new GameObject("Label", gameObject.inScene);
            label.transform.SetParent(transform, false);
            captionText = label.AddComponent<Text>();
        }

        public void RefreshShownValue() {
            if (captionText != null) captionText.text = selected >= 0 && selected < options.Count ? options[selected].text ?? "" : "";
        }

        public void ClearOptions() { options.Clear(); selected = 0; RefreshShownValue(); }
        public void AddOptions(List<string> list) { foreach (var s in list) options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float min, max = 1f, current;
        bool whole;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get { return min; } set { min = value; Set(current); } }
        public float maxValue { get { return max; } set { max = value; Set(current); } }
        public bool wholeNumbers { get { return whole; } set { whole = value; Set(current); } }
        /// <summary>Clamped to the range (rounded with wholeNumbers); a new value invokes onValueChanged.</summary>
        public float value { get { return current; } set { Set(value); } }

        void Set(float v) {
            v = Mathf.Clamp(v, min, max);
            if (whole) v = Mathf.RoundToInt(v);
            if (v == current) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }

    public class LayoutElement : Behaviour
    {
        public float minWidth { get; set; } = -1;
        public float minHeight { get; set; } = -1;
        public float preferredWidth { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
        public float flexibleWidth { get; set; } = -1;
        public float flexibleHeight { get; set; } = -1;
        public bool ignoreLayout { get; set; }
    }

    /// <summary>
    /// Layout groups here only hold their settings and move no children, unlike Unity's, which
    /// arrange the child RectTransforms.
    /// </summary>
    public abstract class LayoutGroup : Behaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }

    public class ScrollRect : Behaviour
    {
        public bool vertical { get; set; } = true;
        public bool horizontal { get; set; } = true;
        /// <summary>
        /// A plain stored number here; in Unity, reading it measures the content's position and
        /// setting it scrolls the content.
        /// </summary>
        public float verticalNormalizedPosition { get; set; } = 1f;
        public float horizontalNormalizedPosition { get; set; }
        public RectTransform content { get; set; }
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }

    public class ContentSizeFitter : Behaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }
}
