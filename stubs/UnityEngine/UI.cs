// Stand-in for UnityEngine.UI: the widgets as plain state that fire their events as on a user's change (nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    /// <summary>A null text is stored as empty, as Unity does.</summary>
    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// Unlike Unity, whose fillAmount property clamps to 0..1, this plain field keeps any
        /// value, such as 1.5.
        /// </summary>
        public float fillAmount = 1f;
        public bool fillClockwise = true;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        /// <summary>interactable, and no CanvasGroup above (or on) the object forbids interaction.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            // Unlike Unity, a CanvasGroup with ignoreParentGroups set does not stop this walk, so
            // a non-interactable group higher up still forbids interaction.
            for (Transform t = transform; !(t is null); t = t.m_Parent)
                foreach (Component c in t.m_GameObject.m_Components)
                    if (c is CanvasGroup g && g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>
    /// isOn fires onValueChanged only on a change. In a group, turning one on turns the others off
    /// (they fire too), and with allowSwitchOff false the only toggle on can't be turned off.
    /// </summary>
    public class Toggle : Selectable
    {
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        ToggleGroup m_RegisteredIn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_EnabledState) Register();
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                if (Runtime.Building) { m_IsOn = value; return; }
                ToggleGroup g = m_RegisteredIn;
                if (!value && g != null && !g.allowSwitchOff && !g.AnyOtherOn(this)) return;
                m_IsOn = value;
                if (value && g != null) g.NotifyToggleOn(this);
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void OnEnable() { Register(); }

        void OnDisable() { Unregister(); }

        void Register()
        {
            Unregister();
            if (m_Group == null) return;
            m_Group.RegisterToggle(this);
            m_RegisteredIn = m_Group;
            if (m_IsOn) m_Group.NotifyToggleOn(this);
        }

        void Unregister()
        {
            if (m_RegisteredIn != null) m_RegisteredIn.UnregisterToggle(this);
            m_RegisteredIn = null;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        readonly List<Toggle> m_Toggles = new List<Toggle>();

        /// <summary>The toggles that are on, in registration order.</summary>
        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.FindAll(t => t.isOn); }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in m_Toggles.ToArray())
                if (other != toggle) other.isOn = false;
        }

        internal bool AnyOtherOn(Toggle toggle) { return m_Toggles.Exists(t => t != toggle && t.isOn); }
    }

    /// <summary>value is clamped to [minValue, maxValue] (rounded with wholeNumbers); a change fires onValueChanged.</summary>
    public class Slider : Selectable
    {
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }

        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }

        public float value { get { return m_Value; } set { Set(value); } }

        void Set(float v)
        {
            v = Mathf.Clamp(v, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = (float)Math.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (!Runtime.Building) onValueChanged.Invoke(v);
        }
    }

    /// <summary>
    /// Setting value (ignored while there are no options) clamps it to the options, shows that
    /// option in captionText and fires onValueChanged only on a change. Show creates
    /// the "Dropdown List" child as the open list does.
    /// </summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData(string text) { this.text = text; }
        }

        public Text captionText;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public List<OptionData> options { get { return m_Options; } }

        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Options.Count == 0) return;
                // Unity returns before clamping when the value equals the current one, and
                // otherwise fires even if clamping lands on it. Here the check comes after
                // clamping: with three options and value 2, setting 7 fires nothing but still
                // refreshes the caption.
                int v = value < 0 ? 0 : value >= m_Options.Count ? m_Options.Count - 1 : value;
                bool changed = v != m_Value;
                m_Value = v;
                RefreshShownValue();
                if (changed && !Runtime.Building) onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText == null) return;
            captionText.text = m_Options.Count == 0 ? "" : m_Options[Math.Min(Math.Max(m_Value, 0), m_Options.Count - 1)].text ?? "";
        }

        public void Show()
        {
            // Unity also returns when the dropdown is inactive or not interactable, and builds the
            // items and a blocker from its template; this stub only adds one empty child.
            if (transform.Find("Dropdown List") != null) return;
            GameObject list = new GameObject("Dropdown List", typeof(RectTransform));
            list.transform.SetParent(transform, false);
        }
    }

    /// <summary>Setting text fires onValueChanged on a change; the host fires onEndEdit when typing ends.</summary>
    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                if (!Runtime.Building) onValueChanged.Invoke(value);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        /// <summary>
        /// These are plain fields: unlike in Unity, setting normalizedPosition or velocity moves no
        /// content.
        /// </summary>
        public Vector2 normalizedPosition;
        public Vector2 velocity;
    }

    /// <summary>
    /// Empty here, unlike Unity: neither this nor ContentSizeFitter arranges or sizes anything.
    /// </summary>
    public class VerticalLayoutGroup : MonoBehaviour
    {
    }

    public class ContentSizeFitter : MonoBehaviour
    {
    }
}
