/*
 * Runs one text command against the live scene the way a player would. Targets are looked up by
 * name or by a trailing "Parent/Child" path through All and Find, which walk every root's
 * hierarchy, inactive objects included, at the moment of the call. A command can click a button,
 * fill an input field, change a toggle, slider or dropdown, call a component method through
 * reflection, fire an EasyTouch gesture at the current mouse position, or print the active
 * hierarchy through Show and Describe. Expected problems come back as "error: ..." strings, while
 * a missing object or an unparsable number throws to the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The typed commands a player uses between frames: call, click, type, set, doubletap, pinch,
    /// pointer and show (wait and quit belong to the frame loop).
    /// </summary>
    public static class Commands
    {
        /// <summary>Runs one command and returns what it prints.</summary>
        public static string Execute(string line)
        {
            // The line splits into at most two parts, so "type Name hello world" gives the command
            // "type" and the rest "Name hello world".
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";
            string rest = words.Length > 1 ? words[1] : "";
            // The rest splits once more, so name is the first word and value keeps all the
            // remaining text with its spaces: "Name hello world" gives "Name" and "hello world".
            // With no arguments, name stays null, which Show reads as every root.
            string[] args = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string name = args.Length > 0 ? args[0] : null;
            string value = args.Length > 1 ? args[1] : "";
            // Command words are matched case-sensitively.
            switch (words[0])
            {
                case "call":
                    return Call(name, value);
                case "click":
                    Button button = Widget<Button>(name);
                    // A button a player could not press is reported rather than invoked.
                    if (!button.IsInteractable())
                        return "error: " + name + " is not interactable";
                    button.onClick.Invoke();
                    return "ok";
                case "type":
                    InputField field = Widget<InputField>(name);
                    // The text is set first, and then onEndEdit receives the same value, as when a
                    // player finishes editing.
                    field.text = value;
                    field.onEndEdit.Invoke(value);
                    return "ok";
                case "set":
                    return Set(name, value);
                case "doubletap":
                    EasyTouch.FireDoubleTap(Touch(name));
                    return "ok";
                case "pinch":
                    // The sign of the amount picks the direction and deltaPinch gets its size, so
                    // -0.5 passes deltaPinch 0.5 with false. The invariant culture lets "0.5"
                    // parse in any locale.
                    float amount = float.Parse(value, CultureInfo.InvariantCulture);
                    Gesture pinch = Touch(name);
                    pinch.deltaPinch = Math.Abs(amount);
                    EasyTouch.FirePinch(pinch, amount > 0);
                    return "ok";
                case "pointer":
                    // Here name and value are the x and y coordinates, so "pointer 100 200" sets
                    // (100, 200, 0), which later gestures use as their start position.
                    Input.mousePosition = new Vector3(float.Parse(name, CultureInfo.InvariantCulture), float.Parse(value, CultureInfo.InvariantCulture), 0);
                    return "ok";
                case "show":
                    return Show(name);
                default:
                    return "error: unknown command " + words[0];
            }
        }

        /// <summary>Scene objects, inactive ones too, in hierarchy order.</summary>
        static IEnumerable<GameObject> All()
        {
            // ToList copies Roots before the walk begins. GetComponentsInChildren(true) also
            // returns inactive transforms, starting with the root itself.
            foreach (GameObject root in Runtime.Roots.ToList())
                foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                    yield return t.gameObject;
        }

        /// <summary>
        /// The object named name, or ending in the path name ("Parent/Child"); active ones are
        /// preferred.
        /// </summary>
        public static GameObject Find(string name)
        {
            // All matches are collected so that an active match wins over an inactive one that
            // comes earlier. When none is active, the first in hierarchy order is used.
            List<GameObject> found = All().Where(go => PathEndsWith(go.transform, name)).ToList();
            GameObject hit = found.FirstOrDefault(go => go.activeInHierarchy) ?? found.FirstOrDefault();
            if (hit == null)
                throw new ArgumentException("no object named " + name);
            return hit;
        }

        static bool PathEndsWith(Transform t, string path)
        {
            // Segments are compared from the last one back to the first while the walk climbs
            // through parents. "Parent/Child" matches any Child whose parent is named Parent,
            // whatever lies above it, and a chain that runs out first gives false.
            string[] names = path.Split('/');
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != names[i])
                    return false;
            }
            return true;
        }

        static T Widget<T>(string name) where T : Component
        {
            GameObject go = Find(name);
            // Find can return an inactive object, so widgets are checked here for being active in
            // the hierarchy.
            if (!go.activeInHierarchy)
                throw new ArgumentException(name + " is not active");
            T widget = go.GetComponent<T>();
            if (widget == null)
                throw new ArgumentException(name + " has no " + typeof(T).Name);
            return widget;
        }

        /// <summary>A touch on the named object at the pointer's position, as EasyTouch reports it.</summary>
        static Gesture Touch(string name)
        {
            GameObject go = Find(name);
            // isOverGui is true when the object has a RectTransform. The start position copies the
            // mouse's x and y, so a "pointer" command first sets where the touch lands.
            return new Gesture { isOverGui = go.transform is RectTransform, pickedUIElement = go, startPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y) };
        }

        /// <summary>
        /// call Component.Method [arg]: what a persistent call wired in the scene does. arg names an
        /// object whose component of the parameter's type is passed, or is a number or text.
        /// </summary>
        static string Call(string target, string arg)
        {
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            // The first MonoBehaviour in hierarchy order whose short type name matches is used,
            // even if it sits on an inactive object.
            MonoBehaviour component = All().SelectMany(go => go.GetComponents<MonoBehaviour>())
                .FirstOrDefault(c => c.GetType().Name == typeName);
            if (component == null)
                return "error: no component " + typeName;
            // A non-empty argument selects a one-parameter method and an empty one selects a
            // parameterless method. The first public instance method with that name and count is
            // used, inherited ones included.
            int argCount = arg.Length > 0 ? 1 : 0;
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == argCount);
            if (method == null)
                return "error: no method " + target + " taking " + argCount + " argument(s)";
            object[] values = argCount == 0 ? new object[0] : new[] { Argument(method.GetParameters()[0].ParameterType, arg) };
            method.Invoke(component, values);
            return "ok";
        }

        static object Argument(Type type, string arg)
        {
            // A GameObject parameter gets the found object and a Component parameter gets that
            // component on it. A string passes through unchanged, and any other type goes through
            // Convert.ChangeType, so "3" becomes an int 3.
            if (type == typeof(GameObject))
                return Find(arg);
            if (typeof(Component).IsAssignableFrom(type))
                return Find(arg).GetComponent(type);
            if (type == typeof(string))
                return arg;
            return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>set NAME VALUE: a toggle (on/off), slider or dropdown, as the player changes it.</summary>
        static string Set(string name, string value)
        {
            GameObject go = Find(name);
            // Components are tried in the order toggle, slider, Dropdown, DropDownList, and the
            // first one present takes the value.
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                // Only "on", "true" and "1", matched case-sensitively, turn the toggle on; any
                // other value turns it off.
                toggle.isOn = value == "on" || value == "true" || value == "1";
                return "ok";
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                slider.value = float.Parse(value, CultureInfo.InvariantCulture);
                return "ok";
            }
            Dropdown dropdown = go.GetComponent<Dropdown>();
            if (dropdown != null)
            {
                // Option text is matched ignoring case. Only when nothing matches is the value
                // parsed as an index, so "2" selects index 2 unless some option is captioned "2".
                int index = dropdown.options.FindIndex(o => string.Equals(o.text, value, StringComparison.OrdinalIgnoreCase));
                dropdown.value = index >= 0 ? index : int.Parse(value);
                return "ok";
            }
            UnityEngine.UI.Extensions.DropDownList list = go.GetComponent<UnityEngine.UI.Extensions.DropDownList>();
            if (list != null)
            {
                int index = list.Items.FindIndex(i => string.Equals(i.Caption, value, StringComparison.OrdinalIgnoreCase));
                // The list resolves its caption or index the same way as above and then goes
                // through OnItemClicked, as a click on that item would.
                list.OnItemClicked(index >= 0 ? index : int.Parse(value));
                return "ok";
            }
            return "error: " + name + " has no toggle, slider or dropdown";
        }

        /// <summary>show [NAME]: the active objects under NAME with their texts, values, board scales and visibility.</summary>
        public static string Show(string name)
        {
            StringBuilder sb = new StringBuilder();
            // A null name describes every root. Otherwise only the found object is described, and
            // if that object is itself inactive the output is empty.
            IEnumerable<GameObject> roots = name == null ? Runtime.Roots.ToList() : new List<GameObject> { Find(name) };
            foreach (GameObject root in roots)
                Describe(root.transform, 0, sb);
            // Each line ends in a newline, so only the trailing one is removed.
            return sb.ToString().TrimEnd('\n');
        }

        static void Describe(Transform t, int depth, StringBuilder sb)
        {
            // An inactive object is skipped together with its whole subtree, while each child of
            // an active object is checked on its own.
            if (!t.gameObject.activeSelf)
                return;
            // Each depth level adds two spaces of indent.
            sb.Append(' ', depth * 2).Append(t.name);
            // A board (a ScrollRect's content) tells how far it is zoomed.
            ScrollRect scroll = t.parent != null ? t.parent.GetComponent<ScrollRect>() : null;
            // Scale is printed only for the content of a parent ScrollRect and only when it
            // differs from one.
            if (scroll != null && scroll.content == t && !t.localScale.Equals(Vector3.one))
                sb.Append(" scale=").Append(t.localScale);
            // Every component adds its fragment in component order, keeping one object per line.
            foreach (Component c in t.gameObject.GetComponents<Component>())
                sb.Append(Describe(c));
            sb.Append('\n');
            foreach (Transform child in t)
                Describe(child, depth + 1, sb);
        }

        static string Describe(Component c)
        {
            // A component that matches several cases takes the first one that fits.
            switch (c)
            {
                case CanvasGroup g:
                    // Alpha shows at most two decimals, so 0.5 prints "alpha=0.5" and 1 prints
                    // "alpha=1", followed by " locked" when the group is not interactable.
                    return string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}{1}", g.alpha, g.interactable ? "" : " locked");
                case Text t:
                    // A disabled Text prints nothing. Newlines are escaped so the object stays on
                    // one output line.
                    return t.enabled ? " \"" + t.text.Replace("\n", "\\n") + "\"" : "";
                case InputField f:
                    return " input=\"" + f.text + "\"";
                case Button b:
                    return b.IsInteractable() ? " [button]" : " [button disabled]";
                case Toggle tg:
                    return tg.isOn ? " [on]" : " [off]";
                case Slider s:
                    return " value=" + s.value.ToString(CultureInfo.InvariantCulture);
                case Dropdown d:
                    return " value=" + d.value;
                case UnityEngine.UI.Extensions.VRCursor v:
                    return " position=" + v.transform.position;
                case Facebook.Unity.Example.MenuBase m:
                    return m.LastResponse != null ? " response=\"" + m.LastResponse + "\"" : "";
                case Image i:
                    // Fill is shown only below 1, so 0.25 prints " fill=0.25".
                    string fill = i.fillAmount < 1f ? string.Format(CultureInfo.InvariantCulture, " fill={0:0.##}", i.fillAmount) : "";
                    return (i.sprite != null ? " image=" + i.sprite.name : "") + fill;
                default:
                    return "";
            }
        }
    }
}
