/*
 * Singleton controller for a share popup. It shows or hides the popup, sets its message text, and
 * runs a one-shot share action that callers store in shareOnFB before the share button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
public class SocialShareManager : MonoBehaviour {
	public GameObject SocialSharePopup;
	public static SocialShareManager Instance;
	public Text messageText;

	public delegate void ShareOnFB();
	public ShareOnFB shareOnFB;
	public void Awake(){
		if(Instance==null){
			Instance=this;
		}
		else if(Instance!=this)
		{
			Destroy(this.gameObject);
		}
		// Finds the message text by position, as the third child of the popup's first child, so
		// the popup hierarchy must keep that layout.
		messageText = SocialSharePopup.transform.GetChild(0).GetChild(2).GetComponent<Text>();
	}
	public void SocialSharePopupClose () {
		SocialSharePopup.SetActive(false);
	}

	public void SocialSharePopupOpen () {
		SocialSharePopup.SetActive(true);
	}

	public void MessageUpdate(bool status) {
		if(status) {
			messageText.text = " I just hit a big deal on making money ";
		} else {
			messageText.text = "I just closed an investment deal and bought GRAND PLAZA HOTEL for $20,000,000";
		}
	}

	public void SetMessage(string message) {
		messageText.text = message;
	}

	public void SharefbButton() {
		if(shareOnFB != null)
		{
			shareOnFB();
			// Cleared after running, so each stored action fires once per assignment.
			shareOnFB = null;
		}
	}
}
