// Stand-in for the Facebook SDK example menu base (Facebook.Unity.Example.MenuBase) without immediate-mode GUI.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    // GetGui runs every frame; a host types into fields and presses buttons through SetField and Press.
    public abstract class MenuBase : MonoBehaviour
    {
        readonly Dictionary<string, string> typed = new Dictionary<string, string>();
        readonly HashSet<string> pressed = new HashSet<string>();

        // What HandleResult made of the last result.
        public string LastResponse { get; private set; }

        // The next LabelAndTextField with this label gets this text.
        public void SetField(string label, string text)
        {
            typed[label] = text;
        }

        // The next Button with this label returns true once.
        public void Press(string label)
        {
            pressed.Add(label);
        }

        void Update()
        {
            GetGui();
        }

        protected abstract void GetGui();

        protected void LabelAndTextField(string label, ref string text)
        {
            string value;
            if (typed.TryGetValue(label, out value))
            {
                text = value;
                typed.Remove(label);
            }
        }

        protected bool Button(string label)
        {
            return pressed.Remove(label);
        }

        protected void HandleResult(IResult result)
        {
            if (result == null)
                LastResponse = "Null response";
            else if (!string.IsNullOrEmpty(result.Error))
                LastResponse = "Error: " + result.Error;
            else if (result.Cancelled)
                LastResponse = "Cancelled: " + result.RawResult;
            else if (!string.IsNullOrEmpty(result.RawResult))
                LastResponse = "Success: " + result.RawResult;
            else
                LastResponse = "Empty response";
        }
    }
}
