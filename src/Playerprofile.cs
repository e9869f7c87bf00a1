/*
 * Fills a player profile card in the UI from a PlayerInfo and slides an investment panel open or
 * shut, while PlayerInfo holds one player's data, reads it from a parsed server dictionary, writes
 * part of it back as JSON, and sends card requests through ConnectionManager's load balancing
 * peer. SetPlayerProfile must run first: it stores the profile that
 * UpdatePlayerAmountsOnProfileCard later refreshes, then rebuilds the purchased product rows and
 * investment rows from the card ids the player holds. The currency codes in PlayerInfo are indexes
 * into CountryAndCurrency.countrycurrency, and the shown amounts, codes and flags are all looked
 * up through them. The single animating flag stops a second slide from starting while one runs.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class Playerprofile : MonoBehaviour
{

    /// <summary>
    /// Set in Awake to the last instance that woke, so other scripts reach the profile card through
    /// it without holding a reference.
    /// </summary>
    public static Playerprofile Instance;

    public Image playericonimg;
    public Image localcurrencyflag;
    public Image forigncurrencyflag;
    public Text playernametxt;
    public Text playerskilltxt;
    public Text localcurrencytotaltxt;
    public Text localcurrencytxt;

    public Text forigncurrencytotaltxt;
    public Text forigncurrencytxt;
    public Text investmentcardtotaltxt;
    public Text businesscardtxt;
    public Text prospectcardtotal;

    public GameObject playerprofilecard;
    public GameObject purchasedcontent;
    public GameObject purchasedproductinfo;
    /// <summary>
    /// Products for the shown player's bought cards, in cardsBought order; it must be cleared
    /// before each fill because ProductPurchasedFill only appends to it.
    /// </summary>
    private List<ProductManager.Product> PurchasedGameProductList = new List<ProductManager.Product>();
    private Dictionary<ProductManager.Product, int> purchaseCount = new Dictionary<ProductManager.Product, int>();

    public GameObject investmentObj;
    public GameObject investmentContent;

    public Text tradeDirection;
    public Text forexRate;
    public Image foreignFlag;
    public Image localFlag;

    public Transform InvestmentSliderTrans;
    public Transform OpenInvPos;
    public Transform ClosedInvPos;
    bool investmentSliderVisible = false;

    /// <summary>
    /// Profile last passed to SetPlayerProfile; UpdatePlayerAmountsOnProfileCard reads it, so it
    /// must be set before that call.
    /// </summary>
    public PlayerInfo showingProfile;
    /// <summary>
    /// True while a slide coroutine runs; InvestmentClicked ignores clicks until it is cleared
    /// again.
    /// </summary>
    bool animating = false;

    public void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the card and fills every field from pinfo; LocalCurrencyCode and ForeignCurrencyCode
    /// must be valid indexes into countrycurrency, since a -1 or out-of-range code throws on
    /// lookup.
    /// </summary>
    public void SetPlayerProfile(PlayerInfo pinfo)
    {
        showingProfile = pinfo;
        playerprofilecard.SetActive(true);
        playericonimg.sprite = GameManager.Instance.AvtartSprite(pinfo.AvtarId);
        playernametxt.text = pinfo.Username;
        playerskilltxt.text = pinfo.skilllevel.ToString();
        localcurrencytxt.text = CountryAndCurrency.countrycurrency.ElementAt(pinfo.LocalCurrencyCode).CurrecnyCode;

        string localCurrency = CountryAndCurrency.countrycurrency[pinfo.LocalCurrencyCode].CurrecnyCode;

        // Amounts are rounded to whole units with group separators, e.g. 1234567.8 becomes
        // 1,234,568 under an English culture, followed by the currency code.
        localcurrencytotaltxt.text = pinfo.GetLocalAmount().ToString("#,##0") + " " + localCurrency;
        forigncurrencytxt.text = CountryAndCurrency.countrycurrency[pinfo.ForeignCurrencyCode].CurrecnyCode;
        string foreignCurrency = CountryAndCurrency.countrycurrency[pinfo.ForeignCurrencyCode].CurrecnyCode;
        Debug.Log("Player Amount: " + pinfo.gameAmount + " forexRate:" + pinfo.forexRateLocal);
        forigncurrencytotaltxt.text = pinfo.GetForeignAmount().ToString("#,##0") + " " + foreignCurrency;

        investmentcardtotaltxt.text = pinfo.investmentCount.ToString();
        businesscardtxt.text = pinfo.businessIntelligenceCount.ToString();
        prospectcardtotal.text = pinfo.prospectCount.ToString();


        tradeDirection.text = "TRADE DIRECTION : " + pinfo.tradedirection.ToString();


        // Prints the rate in fixed notation under the invariant culture, then trims trailing zeros
        // and a dangling point, e.g. 3 becomes "3.000…", then "3.", then "3", and 74.5 becomes
        // "74.5".
        string forexRateStr = pinfo.forexRateLocal.ToString("F99", System.Globalization.CultureInfo.InvariantCulture).TrimEnd("0".ToCharArray()).TrimEnd(".".ToCharArray());
        if (forexRateStr.IndexOf('.') > 0)
        {
            // The match keeps the integer digits, the point, any zeros right after it and one more
            // digit, so 74.5 stays "74.5", 0.0625 gives "0.06" and 0.25 gives "0.2".
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"\d+[[\.][0]*\d");
            System.Text.RegularExpressions.Match m = r.Match(forexRateStr);
            forexRateStr = m.Value;
        }
        // The argument is already a string, so the F2 specifier does not reformat it and the
        // trimmed rate appears as it is.
        forexRate.text = string.Format("FOREX RATE : {0:F2} / {1}", forexRateStr, CountryAndCurrency.countrycurrency[pinfo.ForeignCurrencyCode].CurrecnyCode);
        // Cleared here because ProductPurchasedFill appends to this list and indexes it in step
        // with cardsBought.
        PurchasedGameProductList.Clear();

        localFlag.sprite = GameManager.GetCountryIcon(CountryAndCurrency.countrycurrency[pinfo.LocalCurrencyCode].CountryName);
        // The foreign flag is looked up by the currency code text just written above, while the
        // local flag is looked up by country name.
        foreignFlag.sprite = GameManager.GetCurrencyIcon(forigncurrencytxt.text);

        ProductPurchasedFill(pinfo);
        InvestmentFill(pinfo);

        // The investment slider is snapped shut without animation each time a profile is shown.
        investmentSliderVisible = false;
        InvestmentSliderTrans.position = ClosedInvPos.position;
    }

    /// <summary>
    /// Refreshes only the text fields and flags of a card that is already open, using
    /// showingProfile; the product and investment rows are not rebuilt.
    /// </summary>
    public void UpdatePlayerAmountsOnProfileCard()
    {
        if (playerprofilecard.activeSelf)
        {
            playernametxt.text = showingProfile.Username;
            playerskilltxt.text = showingProfile.skilllevel.ToString();
            localcurrencytxt.text = CountryAndCurrency.countrycurrency.ElementAt(showingProfile.LocalCurrencyCode).CurrecnyCode;

            // Amounts here come from GameManager's string helpers rather than from GetLocalAmount
            // and GetForeignAmount as in SetPlayerProfile, so their format follows those helpers.
            localcurrencytotaltxt.text = GameManager.Instance.GetLocalAmountStringForPlayer(showingProfile.gameAmount, showingProfile);
            forigncurrencytxt.text = CountryAndCurrency.countrycurrency[showingProfile.ForeignCurrencyCode].CurrecnyCode;
            forigncurrencytotaltxt.text = GameManager.Instance.GetAmountStringForPlayer(showingProfile.gameAmount, showingProfile);

            investmentcardtotaltxt.text = showingProfile.investmentCount.ToString();
            businesscardtxt.text = showingProfile.businessIntelligenceCount.ToString();
            prospectcardtotal.text = showingProfile.prospectCount.ToString();


            tradeDirection.text = "TRADE DIRECTION : " + showingProfile.tradedirection.ToString();


            string forexRateStr = showingProfile.forexRateLocal.ToString("F99", System.Globalization.CultureInfo.InvariantCulture).TrimEnd("0".ToCharArray()).TrimEnd(".".ToCharArray());
            if (forexRateStr.IndexOf('.') > 0)
            {
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"\d+[[\.][0]*\d");
                System.Text.RegularExpressions.Match m = r.Match(forexRateStr);
                forexRateStr = m.Value;
            }
            forexRate.text = string.Format("FOREX RATE : {0:F2} / {1}", forexRateStr, CountryAndCurrency.countrycurrency[showingProfile.ForeignCurrencyCode].CurrecnyCode);
            // The list is emptied but not refilled, so it stays empty until the next
            // SetPlayerProfile; rows already on screen are left as they are.
            PurchasedGameProductList.Clear();

            localFlag.sprite = GameManager.GetCountryIcon(CountryAndCurrency.countrycurrency[showingProfile.LocalCurrencyCode].CountryName);
            foreignFlag.sprite = GameManager.GetCurrencyIcon(forigncurrencytxt.text);
        }
    }

    /// <summary>
    /// Rebuilds the purchased rows: each card id in cardsBought is an index into
    /// ProductManager.ProductList and a key in cardContainers, and both must exist or the lookup
    /// throws.
    /// </summary>
    void ProductPurchasedFill(PlayerInfo pinfo)
    {

        for (int p = 0; p < pinfo.cardsBought.Count; p++)
        {
            PurchasedGameProductList.Add(ProductManager.ProductList[pinfo.cardsBought[p]]);
        }
        // Destroy the Old list content
        foreach (Transform child in purchasedcontent.GetComponentsInChildren<Transform>())
        {
            // GetComponentsInChildren includes the container's own Transform, so that one is
            // skipped; Destroy takes effect at the end of the frame, so the old rows still exist
            // while the new ones are added.
            if (child.gameObject != purchasedcontent.gameObject)
            {
                Destroy(child.gameObject);
            }
        }
        // Index q runs over the product list and cardsBought together; they stay aligned because
        // the list was just built from cardsBought in order, and a repeated card id gives a
        // repeated row.
        for (int q = 0; q < PurchasedGameProductList.Count; q++)
        {
            GameObject productinfo = Instantiate(purchasedproductinfo);
            Transform tt = productinfo.transform;
            // The row prefab must have its name text as child 0, the price text under child 1 and
            // the container count under child 2.
            tt.GetChild(0).GetComponent<Text>().text = PurchasedGameProductList[q].ProductName;
            tt.GetChild(1).GetComponentInChildren<Text>().text = GameManager.Instance.GetAmountString(PurchasedGameProductList[q].ProductPrice, pinfo, false);
            tt.GetChild(2).GetComponentInChildren<Text>().text = pinfo.cardContainers[pinfo.cardsBought[q]].ToString();
            // Assigning parent keeps the world transform, so z, scale and rotation are reset to
            // sit flat inside the UI container.
            tt.parent = purchasedcontent.transform;
            tt.localPosition = new Vector3(tt.localPosition.x, tt.localPosition.y, 0f);
            tt.localScale = Vector3.one;
            tt.localRotation = Quaternion.identity;
        }
    }


    /// <summary>
    /// Same rebuild as ProductPurchasedFill, for investments: each id in investmentsBought indexes
    /// InvestmentCard.Instance.investmentcard, and each row shows that card's name and amount.
    /// </summary>
    void InvestmentFill(PlayerInfo pinfo)
    {

        // Destroy the Old list content
        foreach (Transform child in investmentContent.GetComponentsInChildren<Transform>())
        {
            if (child.gameObject != investmentContent.gameObject)
            {
                Destroy(child.gameObject);
            }
        }

        for (int i = 0; i < pinfo.investmentsBought.Count; i++)
        {
            GameObject investmentOb = Instantiate(investmentObj);
            Transform tt = investmentOb.transform;
            tt.GetChild(0).GetComponent<Text>().text = InvestmentCard.Instance.investmentcard[pinfo.investmentsBought[i]].name;
            // Uses the GetAmountString overload that takes no player, unlike the product price
            // rows.
            tt.GetChild(1).GetComponentInChildren<Text>().text = GameManager.Instance.GetAmountString(InvestmentCard.Instance.investmentcard[pinfo.investmentsBought[i]].amount, false);
            tt.parent = investmentContent.transform;
            tt.localPosition = new Vector3(tt.localPosition.x, tt.localPosition.y, 0f);
            tt.localScale = Vector3.one;
            tt.localRotation = Quaternion.identity;
        }
    }


    /// <summary>
    /// Toggles the slider; a click during a slide is dropped, and investmentSliderVisible only
    /// flips once the running coroutine finishes.
    /// </summary>
    public void InvestmentClicked()
    {
        if (animating)
            return;

        if (investmentSliderVisible)
        {
            StartCoroutine(CloseInvestmentSlider());
        }
        else
        {
            StartCoroutine(OpenInvestmentSlider());
        }
    }


    IEnumerator OpenInvestmentSlider()
    {
        animating = true;
        float timer = 0;
        while (timer < 1)
        {
            InvestmentSliderTrans.position = Vector3.Lerp(ClosedInvPos.position, OpenInvPos.position, timer);
            // The timer grows four times faster than real time, so a slide lasts about a quarter
            // second; at 60 frames per second each step is about 0.067 and the loop runs about 15
            // frames.
            timer += Time.deltaTime * 4;
            yield return 0;
        }
        // Both flags are set only after the loop, so until the slide ends clicks are ignored and
        // the visible state still names the old side.
        investmentSliderVisible = true;
        animating = false;
    }

    IEnumerator CloseInvestmentSlider()
    {
        animating = true;
        float timer = 0;
        while (timer < 1)
        {
            InvestmentSliderTrans.position = Vector3.Lerp(OpenInvPos.position, ClosedInvPos.position, timer);
            timer += Time.deltaTime * 4;
            yield return 0;
        }
        investmentSliderVisible = false;
        animating = false;
    }
}


/// <summary>
/// Plain serializable record for one player; the parameterless constructor creates every list and
/// dictionary so the card methods can use them without null checks.
/// </summary>
[System.Serializable]
public class PlayerInfo
{
    public string Username, UserID, FBID;
    public int uniqueUserId, AvtarId;
    public double  Currentnetworth, CurrentnetworthInGame, gameAmount, vcurrency, BestScore;
    public float inflationRate = 0;
    public enum SkillLevel
    {
        APPRENTICE,
        ENTERPRENEUR,
        MOGUL
    }
    public SkillLevel skilllevel;
    public string country;
    public string LocalCurrency;
    /// <summary>
    /// Index into CountryAndCurrency.countrycurrency, or -1 when a lookup found no entry; a new
    /// PlayerInfo starts it at 0, not -1.
    /// </summary>
    public int LocalCurrencyCode;
    public int ForeignCurrencyCode;
    public enum TradeDirection
    {
        IMPORT,
        EXPORT
    }
    public TradeDirection tradedirection;
    public enum PlayerStatus
    {
        Leave,
        Empty,
        Idle,
        ReadyToPlay,
        Playing,
        PlayingWithMyTurns
    }
    /// <summary>
    /// Gives the name DISCONNECTED to the Leave status.
    /// </summary>
    public static class PlayerConnectionStatus
    {
        public const PlayerStatus DISCONNECTED = PlayerStatus.Leave;
    }
    public PlayerStatus status;
    public List<ProductManager.Product> ExportProduct = new List<ProductManager.Product>();
    public List<ProductManager.Product> ImportProduct = new List<ProductManager.Product>();
    public int investmentCount = 0;
    public int businessIntelligenceCount = 0;
    public int prospectCount = 0;
    public List<int> cardsBought;
    public List<int> investmentsBought;
    /// <summary>
    /// Keyed by bought card id; the profile card shows the value next to each purchased product.
    /// </summary>
    public Dictionary<int, int> cardContainers;
    public Dictionary<int, float> investmentShare;
    public double forexRateLocal, forexRateForeign;
    public List<int> prospectCards;
    public List<int> businessCards;

    public string ForeignCurrency;

    public PlayerInfo()
    {
        Username = null;
        Currentnetworth = 0.0;
        BestScore = 0.0;
        inflationRate = 0;
        vcurrency = 0.0;
        cardsBought = new List<int>();
        cardContainers = new Dictionary<int, int>();
        investmentsBought = new List<int>();
        investmentShare = new Dictionary<int, float>();
        prospectCards = new List<int>();
        businessCards = new List<int>();
    }

    /// <summary>
    /// Chains to the parameterless constructor first so the collections exist. The two lookups
    /// differ: the local code comes from matching _LocalCurrency against country names, the foreign
    /// code from matching _ForignCurrency against currency codes, and either becomes -1 when
    /// nothing matches.
    /// </summary>
    public PlayerInfo(string _Username, int _AvtarId, double _Currentnetworth, double _BestScore, SkillLevel _skilllevel, string _LocalCurrency, string _ForignCurrency,
        TradeDirection _tradedirection, List<ProductManager.Product> _ExportProduct, List<ProductManager.Product> _ImportProduct) : this()
    {
        this.Username = _Username;
        this.AvtarId = _AvtarId;
        this.Currentnetworth = _Currentnetworth;
        this.BestScore = _BestScore;
        this.skilllevel = _skilllevel;
        this.LocalCurrency = _LocalCurrency;
        this.LocalCurrencyCode = CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.Equals(this.LocalCurrency));
        this.ForeignCurrency = _ForignCurrency;
        this.ForeignCurrencyCode = CountryAndCurrency.countrycurrency.FindIndex(x => x.CurrecnyCode.Equals(this.ForeignCurrency));
        this.tradedirection = _tradedirection;
        // The product lists passed in are stored by reference, replacing the empty ones created
        // inline.
        this.ExportProduct = _ExportProduct;
        this.ImportProduct = _ImportProduct;
        this.inflationRate = 0;
    }

    /// <summary>
    /// Scales gameAmount by the usdToLocal rate of the local entry, e.g. 100 at a rate of 3.5 gives
    /// 350.
    /// </summary>
    public double GetLocalAmount()
    {
        return gameAmount * CountryAndCurrency.countrycurrency[LocalCurrencyCode].usdToLocal;
    }

    /// <summary>
    /// Same product as GetForeignAmount, with the operands in the other order.
    /// </summary>
    public double NewGetForeignAmount() //gets the forignAmount
    {
        return gameAmount * CountryAndCurrency.countrycurrency[ForeignCurrencyCode].usdToLocal;
    }

    public double GetForeignAmount()
    {
        return CountryAndCurrency.countrycurrency[ForeignCurrencyCode].usdToLocal * gameAmount;
    }

    /// <summary>
    /// Expects savedData to be a Dictionary&lt;string, object&gt; holding a "data" dictionary of
    /// player fields; facebook_id is read from the top level instead. Each key is optional, and
    /// numbers are parsed from their string form.
    /// </summary>
    public void UpdatePlayerinfo(object savedData)
    {
        Dictionary<string, object> mainData = (Dictionary<string, object>)savedData;

        foreach (KeyValuePair<string, object> kp in mainData)
        {
            UnityEngine.Debug.Log(kp.Key + ":" + kp.Value);
        }

        Dictionary<string, object> playerData = (Dictionary<string, object>)mainData["data"];
        if (playerData.ContainsKey("country"))
        {
            this.country = playerData["country"].ToString();
        }
        if (playerData.ContainsKey("vcurrency"))
        {
            this.vcurrency = double.Parse(playerData["vcurrency"].ToString());
        }
        if (playerData.ContainsKey("avtarid"))
        {
            UnityEngine.Debug.Log(playerData["avtarid"].ToString());
            this.AvtarId = int.Parse(playerData["avtarid"].ToString());
        }
        if (playerData.ContainsKey("username"))
        {
            this.Username = playerData["username"].ToString();
        }
        if (playerData.ContainsKey("currentnetworth"))
        {
            this.Currentnetworth = double.Parse(playerData["currentnetworth"].ToString());
        }
        if (playerData.ContainsKey("bestscore"))
        {
            this.BestScore = double.Parse(playerData["bestscore"].ToString());
        }
        if (playerData.ContainsKey("skilllevel"))
        {
            this.skilllevel = (PlayerInfo.SkillLevel)(int.Parse(playerData["skilllevel"].ToString()));
        }
        if (mainData.ContainsKey("facebook_id"))
        {
            this.FBID = mainData["facebook_id"].ToString();
            Debug.Log("Facebook id: " + FBID);
        }
        if (playerData.ContainsKey("localcurrency"))
        {
            this.LocalCurrency = playerData["localcurrency"].ToString();
            UnityEngine.Debug.Log("LocalCurrency: " + LocalCurrency);
            // Only the first three characters are matched against currency codes, so the stored
            // value must have at least three; the rate is taken only when a match was found.
            this.LocalCurrencyCode = CountryAndCurrency.countrycurrency.FindIndex(x => x.CurrecnyCode.Equals(LocalCurrency.Substring(0, 3)));
            UnityEngine.Debug.Log("LocalCurrencyCode: " + LocalCurrencyCode);
            if (LocalCurrencyCode != -1)
                forexRateLocal = CountryAndCurrency.countrycurrency[LocalCurrencyCode].usdToLocal;
        }

        // Falls back to the country name when the currency gave no match. It runs only when the
        // code is already -1, which the starting value 0 is not; country must then name a listed
        // entry, or Find returns null and the lookup throws.
        if (LocalCurrencyCode == -1)
        {
            LocalCurrencyCode = CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.ToLower().Equals(country.ToLower()));
            LocalCurrency = CountryAndCurrency.countrycurrency.Find(x => x.CountryName.ToLower().Equals(country.ToLower())).CurrecnyCode;
            forexRateLocal = CountryAndCurrency.countrycurrency[LocalCurrencyCode].usdToLocal;
        }

        if (playerData.ContainsKey("foreigncurrency"))
        {
            this.ForeignCurrency = playerData["foreigncurrency"].ToString();
            this.ForeignCurrencyCode = CountryAndCurrency.countrycurrency.FindIndex(x => x.CurrecnyCode.Equals(ForeignCurrency));
            // The foreign value must match a listed currency code, since a -1 index throws here.
            forexRateForeign = CountryAndCurrency.countrycurrency[ForeignCurrencyCode].usdToLocal;
        }
    }

    /// <summary>
    /// Serializes only the saved subset of fields; the returned text is the JSON wrapped in an
    /// extra pair of double quotes.
    /// </summary>
    public string GetJSON()
    {
        Dictionary<string, object> playerData = new Dictionary<string, object>();
        playerData.Add("username", Username);
        playerData.Add("bestscore", BestScore);
        playerData.Add("currentnetworth", Currentnetworth);
        playerData.Add("skilllevel", (int)skilllevel);
        playerData.Add("avtarid", AvtarId);
        playerData.Add("localcurrency", LocalCurrency);
        playerData.Add("foreigncurrency", ForeignCurrency);
        playerData.Add("country", country);
        playerData.Add("vcurrency", vcurrency);
        Debug.Log("JSON Sending:\n" + Json.Serialize(playerData));

        return "\"" + Json.Serialize(playerData) + "\"";
    }

    /// <summary>
    /// Keeps prospectCards free of duplicates; a repeated id is logged and ignored.
    /// </summary>
    public void AddProspectCard(int prospectID)
    {
        if (!prospectCards.Contains(prospectID))
            prospectCards.Add(prospectID);
        else
            Debug.Log("Error Adding, Already has the card : " + prospectID);
    }

    public void RemoveProspectCard(int prospectID)
    {
        if (prospectCards.Contains(prospectID))
        {
            prospectCards.Remove(prospectID);
            Debug.Log("come here1");
        }
        else
            Debug.Log("Error Removing, No card : " + prospectID);
    }

    /// <summary>
    /// Keys playerId and CardDetail carry the user id and card id. The request is sent reliably before the
    /// card is removed locally.
    /// </summary>
    public void UseProspectCard(int prospectID)//For Photon
    {
        Dictionary<byte, object> data = new Dictionary<byte, object>();
        data.Add(MakingMoneyParamterCode.playerId, UserID);
        data.Add(MakingMoneyParamterCode.CardDetail, prospectID);
        ConnectionManager.I.loadBalancingPeer.OpCustom(MakingMoneyOperationCode.ApplyProspectCard, data, true);
        // If the card is not held, the request has already been sent and only a log line follows.
        RemoveProspectCard(prospectID);
    }

    public void AddBusinessCard(int businessID)
    {
        if (!businessCards.Contains(businessID))
            businessCards.Add(businessID);
        else
            Debug.Log("Error Adding, Already has the card : " + businessID);
    }

    public void RemoveBusinessCard(int businessID)
    {
        if (businessCards.Contains(businessID))
        {
            businessCards.Remove(businessID);
            Debug.Log("come here1");
        }
        else
            Debug.Log("Error Removing, No card : " + businessID);
    }

    /// <summary>
    /// Here the card is removed locally first, unlike UseProspectCard; key TurnChange tells the server
    /// whether to end the turn.
    /// </summary>
    public void UseBusinessCard(int businessID, bool changeTurn)//For Photon
    {
        RemoveBusinessCard(businessID);
        Dictionary<byte, object> data = new Dictionary<byte, object>();
        data.Add(MakingMoneyParamterCode.playerId, UserID);
        data.Add(MakingMoneyParamterCode.CardDetail, businessID);
        data.Add(MakingMoneyParamterCode.TurnChange, changeTurn);
        ConnectionManager.I.loadBalancingPeer.OpCustom(MakingMoneyOperationCode.ApplyBusinessCard, data, true);
    }

    /// <summary>
    /// Adds the card locally, then sends the save request; an id already held is logged by
    /// AddBusinessCard, but the request is still sent.
    /// </summary>
    public void SaveBusinessCard(int businessID)
    {
        AddBusinessCard(businessID);
        Dictionary<byte, object> data = new Dictionary<byte, object>();
        data.Add(MakingMoneyParamterCode.playerId, UserID);
        data.Add(MakingMoneyParamterCode.CardDetail, businessID);
        ConnectionManager.I.loadBalancingPeer.OpCustom(MakingMoneyOperationCode.SaveBusinessCard, data, true);
    }
}
