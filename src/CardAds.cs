/*
 * Singleton that downloads the ad list on Start and parses each JSON entry into a CardAd. Entries
 * are stored in adCollection under their uppercased product_name and also queued in imagesToLoad.
 * Only after parsing does a second coroutine drain that queue, downloading logos one at a time and
 * reusing textures through imageCache when URLs repeat. ShowAdFor looks an ad up by product name
 * and hands it to the popup, which shows the logo only if its download already finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class CardAds : MonoBehaviour
{
    public const string AdURL ="http://ads-server.example/MakingMoney/api/web/api-user/get-all-advertisements";
    public delegate void OnAdLoaded(string data);
    public Dictionary<string, CardAd> adCollection;
    public Dictionary<string, Texture2D> imageCache;
    public static CardAds instance;

    public OnAdLoaded onAdLoaded;

    public AdvtPopup adpopup;

    public void Awake()
    {
        // A duplicate destroys its whole GameObject and returns before creating dictionaries, so
        // only the first instance holds ad data.
        if(instance!=null && instance!=this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;

        adCollection = new Dictionary<string, CardAd>();
        imageCache = new Dictionary<string, Texture2D>();
    }

    // Use this for initialization

    public void Start()
    {
        LoadAdCollection();
    }


    public void LoadAdCollection()
    {
        StartCoroutine(LoadAdCollectionRoutine());
    }

    public void ShowAdFor(string productName) {
        // Uppercasing matches the keys written during parsing, so "Gold" and "GOLD" find the same
        // ad.
        string productNameUpper = productName.ToUpper();
        if (!adCollection.ContainsKey(productNameUpper)) {
            Debug.Log("Does not have ad for: " + productNameUpper);
            return;
        }

        Debug.Log("Showing ad for: " + productNameUpper);
        CardAd ad = adCollection[productNameUpper];
        
        adpopup.fillAdvtData(ad);

        adpopup.EnablePopup();
    }

    /// <summary>
    /// Queue shared by the two coroutines: filled while parsing, emptied from the front while
    /// loading logos.
    /// </summary>
    List<CardAd> imagesToLoad;
    IEnumerator LoadAdCollectionRoutine()
    {
        var WebRequest = new WWW(CardAds.AdURL);

        yield return WebRequest;

        // On a failed request nothing is cleared, so adCollection keeps whatever an earlier load
        // stored.
        if (WebRequest.error != null)
        {
            Debug.Log("Error loading ads");
            yield break;
        }

        imagesToLoad = new List<CardAd>();

        Debug.Log(WebRequest.text);

        var dict = Json.Deserialize(WebRequest.text) as Dictionary<string, System.Object>;

        // The list is used only when "success", converted to a string, parses to the integer 1.
        if (dict.ContainsKey("success") && int.Parse(dict["success"].ToString()) == 1)
        {

            List<object> Ads = dict["data"] as List<object>;

            for (int i = 0; i < Ads.Count; ++i)
            {
                var _ad = Ads[i] as Dictionary<string, object>;
                CardAd ad = new CardAd();
                ad.id = int.Parse(_ad["id"].ToString());
                // Only the first character is checked, so "1" gives 1 and "0" or any other leading
                // character gives 0.
                ad.status = _ad["status"].ToString()[0] == '1' ? 1 : 0;
                ad.product_id = int.Parse(_ad["product_id"].ToString());
                ad.company_name = _ad["company_name"].ToString();
                ad.company_logo = _ad["company_logo"].ToString();
                ad.short_description = _ad["short_description"].ToString();
                ad.cta_statement = _ad["cta_statement"].ToString();
                ad.company_website = _ad["company_website"].ToString();
                ad.company_email = _ad["company_email"].ToString();
                ad.created_at = _ad["created_at"].ToString();
                ad.updated_at = _ad["updated_at"].ToString();
                ad.product_name = _ad["product_name"].ToString();

                imagesToLoad.Add(ad);

                // Ads whose uppercased product names match overwrite each other; the last entry in
                // the list wins.
                adCollection[ad.product_name.ToUpper()] = ad;
                Debug.Log(ad);
            }

            // Logos start downloading only after every entry has been parsed and queued.
            StartCoroutine(LoadImageRoutine());
        }
    }

    IEnumerator LoadImageRoutine()
    {
        //clear image cache
        imageCache.Clear();
        while(imagesToLoad.Count>0)
        {
            CardAd ad = imagesToLoad[0];
            if (string.IsNullOrEmpty(ad.company_logo))
            {
                imagesToLoad.RemoveAt(0);
                continue;
            }

            if (imageCache.ContainsKey(ad.company_logo))
            {
                ad.companyLogoTexture = imageCache[ad.company_logo];
                ad.imageLoaded = true;
                Debug.Log("Image Loaded from cache: " + ad.company_logo);
                imagesToLoad.RemoveAt(0);
                continue;
            }
             
            // Spaces in the logo URL are encoded as %20 before requesting.
            var WebRequest = new WWW(ad.company_logo.Replace(" ","%20"));

            yield return WebRequest;

            // A failed logo is not cached, so a later ad with the same URL tries again, and this
            // ad shows the default image.
            if (WebRequest.error != null)
            {
                ad.imageLoaded = false;
                Debug.Log("Failed to Load image:" + WebRequest.url+"\n"+WebRequest.error);

            }
            else
            {
                ad.companyLogoTexture = WebRequest.texture;
                ad.imageLoaded = true;
                imageCache.Add(ad.company_logo, WebRequest.texture);
                Debug.Log("Image Loaded : " + WebRequest.url);
                //slightt delay to avoid request block from server
                yield return new WaitForSeconds(0.5f);
            }
            // The ad leaves the queue after success or failure, so the loop always advances.
            imagesToLoad.RemoveAt(0);
        }
    }



}

/// <summary>
/// Ad record filled from the JSON list; companyLogoTexture and imageLoaded are set later by the
/// logo download, not by parsing.
/// </summary>
[System.Serializable]
public class CardAd
{
    public int id;
    public int product_id;
    public string company_name;
    public string company_logo;
    public string short_description;
    public string cta_statement;
    public string company_website;
    public string company_email;
    public int status;
    public string created_at;
    public string updated_at;
    public string product_name;

    public Texture2D companyLogoTexture;
    public bool imageLoaded;

    /// <summary>
    /// Lists the fields one per line, leaving out id and the texture state.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendLine(product_id.ToString());
        sb.AppendLine(company_name);
        sb.AppendLine(company_logo);
        sb.AppendLine(short_description);
        sb.AppendLine(cta_statement);
        sb.AppendLine(company_website);
        sb.AppendLine(company_email);
        sb.AppendLine(status.ToString());
        sb.AppendLine(created_at);
        sb.AppendLine(updated_at);
        sb.AppendLine(product_name);
        return sb.ToString();
    }
}
