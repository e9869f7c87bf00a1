using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        /// <summary>
        /// The card ads: the ad list loaded at start, and its popup (hidden until an ad is shown)
        /// with the company's texts, its logo (a blank default until one loads), SEND and CANCEL.
        /// </summary>
        static void Ads()
        {
            CardAds ads = new GameObject("CardAds").AddComponent<CardAds>();
            AdvtPopup popup = UI.Add<AdvtPopup>("AdvtPopup", canvas);
            ads.adpopup = popup;
            Transform box = UI.Obj("AdvtBox", popup.transform, false).transform;
            popup.popupObject = box.gameObject;
            popup.Companynametxt = UI.Text("AdCompanyName", box);
            popup.Descriptiontxt = UI.Text("AdDescription", box);
            popup.CTAtxt = UI.Text("AdCallToAction", box);
            popup.Websitetxt = UI.Text("AdWebsite", box);
            popup.Emailtxt = UI.Text("AdEmail", box);
            popup.CompanylogoImg = UI.Add<RawImage>("AdLogo", box);
            popup.CompanylogoImg.rectTransform.sizeDelta = new Vector2(150, 100);
            popup.defaultImage = new Texture2D(1, 1) { name = "DefaultLogo" };
            UI.Button("AdSendButton", box, "SEND", popup.SendBtn);
            UI.Button("AdCancelButton", box, "CANCEL", popup.CancelBtn);
        }
    }
}
