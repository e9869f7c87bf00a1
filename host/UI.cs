using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Short helpers that put together what a scene file would hold: UI objects with their widgets,
    /// saved values and the calls wired to their events.
    /// </summary>
    public static class UI
    {
        public static GameObject Obj(string name, Transform parent, bool active = true)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        public static CanvasGroup Panel(string name, Transform parent, float alpha = 1f, bool active = true)
        {
            CanvasGroup group = Add<CanvasGroup>(name, parent, active);
            group.alpha = alpha;
            group.interactable = group.blocksRaycasts = alpha > 0f;
            return group;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent)
        {
            return Add<Image>(name, parent);
        }

        /// <summary>A button with an Image, a "Text" child holding its label, and the call wired to it.</summary>
        public static Button Button(string name, Transform parent, string label = null, UnityAction onClick = null)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            if (label != null)
                Text("Text", go.transform, label);
            if (onClick != null)
                button.onClick.AddPersistentListener(onClick);
            return button;
        }

        public static ToggleGroup Group(string name, Transform parent)
        {
            ToggleGroup group = Add<ToggleGroup>(name, parent);
            group.allowSwitchOff = false;
            return group;
        }

        /// <summary>A toggle whose wired call gets the toggle itself, as scene calls with an object argument do.</summary>
        public static Toggle Toggle(string name, Transform parent, ToggleGroup group = null, bool isOn = false, Action<Toggle> onChange = null)
        {
            Toggle toggle = Add<Toggle>(name, parent);
            toggle.group = group;
            toggle.isOn = isOn;
            if (onChange != null)
                toggle.onValueChanged.AddPersistentListener(_ => onChange(toggle));
            return toggle;
        }

        public static InputField Input(string name, Transform parent, Action<InputField> onChange = null)
        {
            InputField field = Add<InputField>(name, parent);
            if (onChange != null)
                field.onValueChanged.AddPersistentListener(_ => onChange(field));
            return field;
        }

        public static Slider Slider(string name, Transform parent, float min, float max, float value, Action<Slider> onChange = null)
        {
            Slider slider = Add<Slider>(name, parent);
            slider.wholeNumbers = true;
            slider.minValue = min;
            slider.maxValue = max;
            slider.value = value;
            if (onChange != null)
                slider.onValueChanged.AddPersistentListener(_ => onChange(slider));
            return slider;
        }

        /// <summary>A dropdown with its caption Text child "Label".</summary>
        public static Dropdown Dropdown(string name, Transform parent, string caption, UnityAction onChange = null)
        {
            Dropdown dropdown = Add<Dropdown>(name, parent);
            dropdown.captionText = Text("Label", dropdown.transform, caption);
            if (onChange != null)
                dropdown.onValueChanged.AddPersistentListener(_ => onChange());
            return dropdown;
        }

        /// <summary>A tutorial pointer: an Image moved by TutorialAnim.</summary>
        public static GameObject Pointer(string name, Transform parent)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>().enabled = false;
            go.AddComponent<TutorialAnim>().AnimType = TutorialAnim.TutorialAnimationType.ArrowPointerX;
            return go;
        }

        /// <summary>A blank placeholder sprite for art that is not part of the scripts.</summary>
        public static Sprite Sprite(string name)
        {
            Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }
    }
}
