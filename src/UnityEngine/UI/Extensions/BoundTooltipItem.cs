/*
 * Drives one shared tooltip object. Awake registers it as the static instance, takes a child Text
 * if none is assigned, and starts it hidden. ShowTooltip sets the text, places it at the given
 * position plus the offset, and activates it. HideTooltip deactivates it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/Bound Tooltip/Tooltip Item")]
    public class BoundTooltipItem : MonoBehaviour
    {
        private static BoundTooltipItem instance;

        public Text TooltipText;

        public Vector3 ToolTipOffset;

        public bool IsActive
        {
            get { return gameObject.activeSelf; }
        }

        void Awake()
        {
            instance = this;

            if (!TooltipText)
                TooltipText = GetComponentInChildren<Text>();

            HideTooltip();
        }

        public void ShowTooltip(string text, Vector3 pos)
        {

            if (TooltipText.text != text)
            {
                TooltipText.text = text;
            }

            transform.position = pos + ToolTipOffset;

            gameObject.SetActive(true);
        }

        public void HideTooltip()
        {
            gameObject.SetActive(false);
        }

        public static BoundTooltipItem Instance
        {
            get
            {
                // Falls back to a scene search when Awake has not yet run or the stored instance
                // has been destroyed.
                if (instance == null)
                {
                    instance = FindObjectOfType<BoundTooltipItem>();
                }
                return instance;
            }
        }
    }

}
