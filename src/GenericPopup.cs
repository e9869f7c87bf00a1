using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The one message popup of the game: a title, a message, and up to two labelled buttons plus a
/// close button. Every button hides the popup, then runs its callback.
/// </summary>
public class GenericPopup : MonoBehaviour
{
    public static GenericPopup Instance;

    public GameObject popupObj;
    public Text titleText;
    public Text messageText;
    public Button okButton;
    public Text okButtonText;
    public Button cancelButton;
    public Text cancelButtonText;
    public Button closeButton;

    Action onOk, onCancel, onClose;

    void Awake()
    {
        Instance = this;
        okButton.onClick.AddListener(() => Answer(onOk));
        cancelButton.onClick.AddListener(() => Answer(onCancel));
        closeButton.onClick.AddListener(() => Answer(onClose));
        popupObj.SetActive(false);
    }

    void Answer(Action callback)
    {
        popupObj.SetActive(false);
        if (callback != null)
            callback();
    }

    void Open(string title, string message, string okText, string cancelText, Action ok, Action cancel, Action close, bool showClose)
    {
        titleText.text = title;
        messageText.text = message;
        okButtonText.text = okText;
        okButton.gameObject.SetActive(okText != null);
        cancelButtonText.text = cancelText;
        cancelButton.gameObject.SetActive(cancelText != null);
        closeButton.gameObject.SetActive(showClose);
        onOk = ok;
        onCancel = cancel;
        onClose = close;
        popupObj.SetActive(true);
        SoundManager.instance.PopupOpenSound();
    }

    /// <summary>
    /// A message with only the close button; onClose runs when it is closed.
    /// </summary>
    public void PopupMessage(string title, string message, Action onClose = null)
    {
        Open(title, message, null, null, null, null, onClose, true);
    }

    /// <summary>
    /// One labelled button and the close button.
    /// </summary>
    public void PopupMessage(string title, string message, string buttonText, Action onOk, Action onClose)
    {
        Open(title, message, buttonText, null, onOk, null, onClose, true);
    }

    /// <summary>
    /// One labelled button; showClose false leaves that button as the only way out.
    /// </summary>
    public void PopupMessage(string title, string message, string buttonText, Action onOk, bool showClose)
    {
        Open(title, message, buttonText, null, onOk, null, null, showClose);
    }

    /// <summary>
    /// Two labelled buttons, as for a question.
    /// </summary>
    public void PopupMessage(string title, string message, string okText, string cancelText, Action onOk, Action onCancel)
    {
        Open(title, message, okText, cancelText, onOk, onCancel, null, false);
    }
}
