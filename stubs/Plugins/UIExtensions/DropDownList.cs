// Stand-in for UI Extensions' DropDownList (with DropDownListItem, DropDownListButton): items and a selection event.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class DropDownList : MonoBehaviour
    {
        public List<DropDownListItem> Items = new List<DropDownListItem>();

        public Action<int> OnSelectionChanged;

        // Host-facing: the user picks Items[index]; its caption goes to the caption Text (child 1 of child 1).
        public void OnItemClicked(int index)
        {
            DropDownListItem item = Items[index];
            if (transform.childCount > 1 && transform.GetChild(1).childCount > 1)
            {
                Text caption = transform.GetChild(1).GetChild(1).GetComponent<Text>();
                if (caption != null)
                    caption.text = item.Caption;
            }
            if (OnSelectionChanged != null)
                OnSelectionChanged(index);
        }
    }

    public class DropDownListItem
    {
        public string Caption { get; set; }
        public Sprite Image { get; set; }
    }

    public class DropDownListButton
    {
    }
}
