/*
 * Shows one ad in a popup: fillAdvtData clears the fields, stores the ad as lastAd, copies its
 * text into the UI and sets the logo or a default image. SendMail later reads lastAd, so
 * fillAdvtData must run before the send button is used; the buttons only toggle popupObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvtPopup : MonoBehaviour
{
    public Text Companynametxt;
    public Text Descriptiontxt;
    public Text CTAtxt;
    public Text Websitetxt;
    public Text Emailtxt;
    public RawImage CompanylogoImg;

    public GameObject popupObject;

    public Texture2D defaultImage;

    public CardAd lastAd;


    public void fillAdvtData(CardAd ad) {
        // Clears every field first so nothing from the previously shown ad is left behind.
        Resetdata();
        lastAd = ad;

        Companynametxt.text = ad.company_name;
        Descriptiontxt.text = ad.short_description;
        CTAtxt.text = ad.cta_statement;
        Websitetxt.text = ad.company_website;
        Emailtxt.text = ad.company_email;

        // Falls back to defaultImage when the logo download failed or has not finished yet.
        if (ad.imageLoaded && ad.companyLogoTexture != null)
        {
            CompanylogoImg.texture = ad.companyLogoTexture;
        }
        else 
        {
            CompanylogoImg.texture = defaultImage;
        }
        var area = CompanylogoImg.rectTransform.rect;
        // Width is the texture's aspect ratio times the current rect height. For example, a
        // 200x100 logo in a 50-high rect becomes 100 wide.
        var sizeraito = ((float)CompanylogoImg.texture.width/(float)CompanylogoImg.texture.height)*area.height;

        CompanylogoImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeraito);

    }

    public void Resetdata() {
        Companynametxt.text= string.Empty;
        Descriptiontxt.text= string.Empty;
        CTAtxt.text= string.Empty;
        Websitetxt.text= string.Empty;
        Emailtxt.text= string.Empty;

        CompanylogoImg.texture = defaultImage;
    }

    /// <summary>
    /// Requests the mail before hiding the popup.
    /// </summary>
    public void SendBtn() {
        this.SendMail();
        popupObject.SetActive(false);
    }

    public void SendMail() {
        // Skips the request when the player's UserID is null or empty; the mail is tied to
        // lastAd.id.
        if (!string.IsNullOrEmpty(GameManager.Instance.pinfo.UserID)) {
            Debug.Log("Sending mail to " + GameManager.Instance.pinfo.UserID);
            WebService.instance.SendEmail(lastAd.id,GameManager.Instance.pinfo.UserID);
        } else {
            Debug.Log("Player mail not available");
        }
    }

    public void CancelBtn() {
        popupObject.SetActive(false);
    }
    public void EnablePopup() {
        popupObject.SetActive(true);
    }

}
