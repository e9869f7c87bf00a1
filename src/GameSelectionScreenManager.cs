/*
 * Runs a two-step game setup screen. Step one takes a player count, a local and a foreign
 * currency, and either a round count or a money amount. Step two moves product cards between a
 * pool (importproducts/importList) and a chosen set (exportProducts/exportList), and SelectProduct
 * and DeselectProduct keep those four collections in step. Screens change by fading a CanvasGroup
 * with iTween and switching visibility in a completion method called by name. Screen2NextBtn
 * copies the choices into GameManager and then asks ConnectionManager to create or join a game.
 * Tutorial arrows are chained: each handler stops the current arrows and starts the next, but only
 * while the tutorial flags are set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameSelectionScreenManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys for the chosen dropdown indices; ResetGameScreen reads them back with -1 as
    /// the default when nothing was stored.
    /// </summary>
    public const string ppLocalCurrency = "_localCurrency";
    public const string ppForeignCurrency = "_foreignCurrency";

    public Dropdown LocalCurrencyDropdown;
    public Dropdown ForigneCurrencyDropdown;

    public Text CurrencyDetailsTxt;
    public Text CardErrorTxt;
    public Text LocalCurrencyErrorTxt;
    /// <summary>
    /// Caption of the foreign dropdown. Start sets it to "US DOLLARS" so CurrencyUpdate has a value
    /// before any foreign choice is made, and OnvalueChangeForignCurrencyDropdown picks its branch
    /// by exact comparison with this text.
    /// </summary>
    string ForigneCurrencytxt;

    public GameObject ProductInfo;
    public GameObject ProductContent;
    public GameObject SelectedProductInfo;
    public GameObject SelectedProductContent;
    public Text ProductCountText;
    public Text SelectedProductCountText;
    bool _pressed;
    /// <summary>
    /// Static, so the flags outlive this component's screen changes. Each is false while a create
    /// or join request is waiting for its callback, which blocks repeat requests. The callback,
    /// Screen1NextBtn or Screen2BackBtn sets it back to true.
    /// </summary>
    public  static bool canCreate=true;
    public static bool canJoin = true;
    public ScrollRect Productscroll;
    public ScrollRect SelectedProdcutScroll;

    public GameObject GameScreen1Obj;
    public GameObject GameScreen2Obj;

    public GameObject PlayerprofileScreenObj;
    public GameObject PlayerSelectionObj;
    public GameObject GameCanvasObj;


    public Slider NoofPlayerSlider;
    public Slider GameRoundSlider;
    public Slider AmountofMoneySlider;


    public ToggleGroup ProductToggglegroup;
    public ToggleGroup TradeDirectionTogglegroup;
    public ToggleGroup GameTypeTogglegroup;


    public CanvasGroup gamescreen1CanvasGroup;
    public CanvasGroup gamescreen2CanvasGroup;
    public CanvasGroup playerProfileCanvasGroup;
    public CanvasGroup playerSelectionCanvasGroup;

    /// <summary>
    /// GameProductList is filled by AddRange from ProductManager.ProductList, so removing items
    /// here leaves the source list unchanged.
    /// </summary>
    List<ProductManager.Product> SelectedGameProductList = new List<ProductManager.Product>();
    List<ProductManager.Product> GameProductList = new List<ProductManager.Product>();

    public GameObject NoofPlayerPointer;
    public GameObject LocalCurrencyPointer;
    public GameObject ForignCurrencyPointer;
    public GameObject GameTypePointer;
    public GameObject AmountOfMoneyPointer;
    public GameObject GameRoundPointer;
    public GameObject NextButtonPointer;
    public GameObject TradeDirectionPointer;
    public GameObject ExportPointer;
    public GameObject TradeInPointer;
    public GameObject ManualPointer;
    public GameObject SelectProductPointer;
    public GameObject SelectProductPointertxt;
    public GameObject NextButtonPointerS2;

    /// <summary>
    /// IstutorialPlay gates the screen-one arrows and IstutorialPlay1 the screen-two arrows. Start
    /// sets each one only when its PlayerPrefs key is missing, and the Next buttons write those
    /// keys, so each tutorial runs once.
    /// </summary>
    public bool IstutorialPlay;
    public bool IstutorialPlay1;

    public Slider BankSlider;
    public Text Networthamount;
    public Text UseInGame;
    public Button Bankbtn;

    float timeLastCreated;

    /// <summary>
    /// Indexupdate adds this to the pool scroll's horizontal velocity and subtracts it from the
    /// chosen scroll's, nudging both lists after every card move.
    /// </summary>
    public float updateVelocity;



    /// <summary>
    /// Maps each card to its transform. importproducts holds the cards still in the pool and
    /// exportProducts holds the chosen cards, and a card is in exactly one of them. importList and
    /// exportList hold the matching products in the same split.
    /// </summary>
    public Dictionary<GameObject,Transform> importproducts;
    /// <summary>
    /// Filled once per card in ProductListFill and never changed afterwards, so it finds a card's
    /// product whichever dictionary the card is in.
    /// </summary>
    public Dictionary<GameObject,ProductManager.Product> object_productMaping;
    public Dictionary<GameObject,Transform> exportProducts;
    public List<ProductManager.Product> importList;
    public List<ProductManager.Product> exportList;


    /// <summary>
    /// Cards get the green sprite when chosen and the red one when moved back to the pool.
    /// </summary>
    public Sprite redSprite;
    public Sprite greenSprite;
    /// <summary>
    /// Chosen cards are re-parented under selectedParent and cards moved back go under
    /// deselectedParent, which moves them between the two visible rows.
    /// </summary>
    public Transform selectedParent;
    public Transform deselectedParent;


    
   
    string currencyconvert = string.Empty;
	/// <summary>
	/// The product list must be copied before ProductListFill, because that method builds one card
	/// per entry of GameProductList.
	/// </summary>
	void Start ()
    {
        ForigneCurrencytxt = "US DOLLARS";
        CardErrorTxt.text = string.Empty;
        GameProductList.AddRange(ProductManager.ProductList);
        LocalCurrencyValueSet();
        ForignDropdownCaptionSet();
        ProductListFill();

        // A missing key means screen one's tutorial has never been finished, so its first arrow
        // starts at the player-count slider.
        if (!PlayerPrefs.HasKey("GameSelectionTutorial"))
        {
            IstutorialPlay = true;
            StopAllAnim();
            NoofPlayerPointerAnim();
        }

        if (!PlayerPrefs.HasKey("GameSelectionTutorial1"))
        {
            IstutorialPlay1 = true;
        }

    }
    #region GameSelectionScreen1
    public void Screen1NextBtn()
    {
        // Both checks are needed. LocalCurrencyDropdownCaptionSet writes "LOCAL CURRENCY" over the
        // caption while the value still points at the first option, so an untouched dropdown is
        // only caught by the caption test.
        if (LocalCurrencyDropdown.value == -1||LocalCurrencyDropdown.captionText.text.Equals("LOCAL CURRENCY"))
        {
            LocalCurrencyErrorTxt.gameObject.SetActive(true);
        }
        else
        {
            // Passing true makes the fade end in GameScreen1AnimCompleteNext, which shows screen
            // two; the request flags are reset so that screen starts unblocked.
            GameScreen1FadeOut(true);
            canCreate = true;
            canJoin = true;
            GameManager.Instance.UpdatePlayerInfo();
            StopAllAnim();
            // Only HasKey is checked in Start, so the stored value does not matter; writing the
            // key ends screen one's tutorial on later runs.
            PlayerPrefs.SetInt("GameSelectionTutorial",0);

            if (IstutorialPlay1)
            {
                TradeDirectionPointerAnim();
                // Started by name so that StopAnim1 can cancel the delayed arrow with
                // StopCoroutine using the same string.
                StartCoroutine("ExportPointerAnim");
            }
        }
      
    }

    public void Screen1BackBtn()
    {
        // Passing false makes the fade end in GameScreen1AnimCompleteBack, which hides the game
        // canvas and shows the profile screen.
        GameScreen1FadeOut(false);
        GameManager.Instance.UpdatePlayerInfo();


    }

    private void GameScreen1FadeOut(bool Next)
    {
        // iTween moves a value from the current alpha to 0 over 0.3 s, writes each step into the
        // alpha through onupdate, and then calls the named method on this gameObject. Because the
        // completion method is named by a string, renaming GameScreen1AnimCompleteNext or
        // GameScreen1AnimCompleteBack would stop the screen from changing without any compile
        // error.
        iTween.ValueTo(GameScreen1Obj, iTween.Hash("from", gamescreen1CanvasGroup.alpha, "to", 0, "time", 0.3f, "onupdate",
           (System.Action<object>)((newVal) =>
           {
               gamescreen1CanvasGroup.alpha = (float)newVal;
           }), "oncomplete", Next ? "GameScreen1AnimCompleteNext" : "GameScreen1AnimCompleteBack", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Back path: screen one stops taking input, the whole game canvas is hidden, and the profile
    /// screen is shown, which also resets this screen's inputs.
    /// </summary>
    private void GameScreen1AnimCompleteBack()
    {
        GameScreen1Status(false);
        GameCanvasStatus(false);
        PlayerProfileScreenStatus(true);
    }
    private void GameScreen1AnimCompleteNext()
    {
        GameScreen1Status(false);
        GameScreen2Status(true);
    }

    /// <summary>
    /// Raising sets alpha to 1 but lowering leaves alpha where the fade left it, which is 0, and
    /// only turns off raycasts and interaction.
    /// </summary>
    void GameScreen1Status(bool status)
    {
        if (status)
        {
            gamescreen1CanvasGroup.alpha = 1;
        }
        gamescreen1CanvasGroup.blocksRaycasts = status;
        gamescreen1CanvasGroup.interactable = status;
    }

    /// <summary>
    /// Unlike the per-screen helpers, this sets alpha in both directions, so hiding the canvas does
    /// not depend on a fade having run first.
    /// </summary>
    private void GameCanvasStatus(bool Status)
    {
        if (Status)
        {
            GameCanvasObj.GetComponent<CanvasGroup>().alpha = 1;
        }
        else
        {
            GameCanvasObj.GetComponent<CanvasGroup>().alpha = 0;
        }
        GameCanvasObj.GetComponent<CanvasGroup>().blocksRaycasts = Status;
        GameCanvasObj.GetComponent<CanvasGroup>().interactable = Status;
    }

    /// <summary>
    /// Options are added in the order of CountryAndCurrency.countrycurrency, so each option's
    /// position is the same as its entry's index in that list.
    /// </summary>
    private void LocalCurrencyValueSet()
    {
        LocalCurrencyDropdown.ClearOptions();
        for (int i = 0; i < CountryAndCurrency.countrycurrency.Count; i++)
        {
            LocalCurrencyDropdown.options.Add(new Dropdown.OptionData(CountryAndCurrency.countrycurrency[i].CountryName));
        }
        // The caption is replaced by placeholder text even though the dropdown's value already
        // points at the first country.
        LocalCurrencyDropdownCaptionSet();
    }

    #region Dropdowns
    public void OnvalueChangeLocalCurrencyDropdown()
    {
        LocalCurrencyErrorTxt.gameObject.SetActive(false);
        LocalCurrencyDropdown.captionText.color = new Color(255,255,255,1f);
        // Passes the shown country name; CurrencyUpdate finds the country by that name, ignoring
        // case, rather than by the dropdown index.
        CurrencyUpdate(LocalCurrencyDropdown.captionText.text, ForigneCurrencytxt);
        // Saves the raw dropdown position; ResetGameScreen restores it on the next reset.
        PlayerPrefs.SetInt(ppLocalCurrency, LocalCurrencyDropdown.value);
        StopAllAnim();
        ForignCurrencyPointerAnim();
    }

    public void OnvalueChangeForignCurrencyDropdown()
    {
        // Dropdown positions match the switch below: 0 is US dollar, 1 is euro and 2 is pound. Any
        // other value leaves the stored foreign currency unchanged.
        int index = ForigneCurrencyDropdown.value;
        PlayerPrefs.SetInt(ppForeignCurrency, index);

        switch (index)
        {
            case 0://US Dollar
                // ForeignCurrencyCode stores the countrycurrency index of a country that stands
                // for the currency, with Belgium used for the euro. FindIndex returns -1 if the
                // name is not in the list.
                GameManager.Instance.pinfo.ForeignCurrencyCode = CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.Equals("UNITED STATES OF AMERICA"));
                GameManager.Instance.pinfo.ForeignCurrency = "USD";
                break;
            case 1://Euro
                GameManager.Instance.pinfo.ForeignCurrencyCode = CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.Equals("BELGIUM"));
                GameManager.Instance.pinfo.ForeignCurrency = "EUR";
                break;
            case 2:
                GameManager.Instance.pinfo.ForeignCurrencyCode = CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.Equals("UNITED KINGDOM"));
                GameManager.Instance.pinfo.ForeignCurrency = "GBP";
                break;
        }
        // The branches below pick the currency by this caption text, not by index, so they depend
        // on the option labels matching these exact strings.
        ForigneCurrencytxt = ForigneCurrencyDropdown.captionText.text;

        if (ForigneCurrencytxt == "EURO")
        {
            if (index != -1)
            {
                double Euro = CountryAndCurrency.countrycurrency[index].usdToLocal / CountryAndCurrency.countrycurrency[CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.Equals("BELGIUM"))].usdToLocal;//euro
                Euro = System.Math.Round(Euro, 2);
                currencyconvert = Euro.ToString() + " / EUR";
            }
            // forexRateForeign is the usdToLocal rate of the reference country; GetAmountText
            // divides the local rate by it.
            GameManager.Instance.pinfo.forexRateForeign = CountryAndCurrency.countrycurrency[CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.Equals("BELGIUM"))].usdToLocal;
            UnityEngine.Debug.Log("forex==>  " + GameManager.Instance.pinfo.forexRateForeign);

        }
        else if (ForigneCurrencytxt == "GREAT BRITAIN POUND")
        {
            if (index != -1)
            {
                double GBP = CountryAndCurrency.countrycurrency[index].usdToLocal / CountryAndCurrency.countrycurrency[CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.Equals("UNITED KINGDOM"))].usdToLocal;//GBP
                GBP = System.Math.Round(GBP, 2);
                currencyconvert = GBP.ToString() + " / GBP";
            }

            GameManager.Instance.pinfo.forexRateForeign = CountryAndCurrency.countrycurrency[CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.Equals("UNITED KINGDOM"))].usdToLocal;
        }
        else
        {
            
            if (index != -1)
            {
                double USD = CountryAndCurrency.countrycurrency[index].usdToLocal;//en us
                USD = System.Math.Round(USD, 2);
                currencyconvert = USD.ToString() + " / USD";
            }
            // This branch covers US dollars and any caption that matches neither string above,
            // including the "FOREIGN CURRENCY" placeholder, so the rate falls back to the United
            // States entry.
            GameManager.Instance.pinfo.forexRateForeign = CountryAndCurrency.countrycurrency[CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.Equals("UNITED STATES OF AMERICA"))].usdToLocal;
        }

        //to display currency at any change
        if (LocalCurrencyDropdown.value != -1)
        {
            // Rebuilds the details text so the shown rate uses the foreign rate just stored.
            CurrencyUpdate(LocalCurrencyDropdown.captionText.text, ForigneCurrencytxt);
        }

        StopAllAnim();
        GameTypePointerAnim();
        // The money-amount arrow appears after 1.5 s unless GameRoundToggle cancels the coroutine
        // by name before then.
        StartCoroutine("AmountofMoneyPointerSet");
    }

    #endregion

    /// <summary>
    /// Looks up the local country by name, ignoring case, and writes its index, currency code and
    /// usdToLocal rate into pinfo before building the details text. If the name is not found, for
    /// example the "LOCAL CURRENCY" placeholder, neither pinfo nor the text changes.
    /// </summary>
    private void CurrencyUpdate(string CountryName,string ForignCurreny)
    {
        int localCurrencyIndex=-1;
        localCurrencyIndex = CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.ToUpper()==(CountryName).ToUpper());
        if (localCurrencyIndex != -1)
        {
            GameManager.Instance.pinfo.LocalCurrencyCode = localCurrencyIndex;
            GameManager.Instance.pinfo.LocalCurrency = CountryAndCurrency.countrycurrency.ElementAt(localCurrencyIndex > 0 ? localCurrencyIndex : 0).CurrecnyCode;
            GameManager.Instance.pinfo.forexRateLocal = CountryAndCurrency.countrycurrency[localCurrencyIndex > 0 ? localCurrencyIndex : 0].usdToLocal;
        }
        if (localCurrencyIndex != -1)
        {
            CurrencyDetailsTxt.text = GetAmountText(localCurrencyIndex);


        }
    }

    /// <summary>
    /// Both stored rates are units per US dollar, so local divided by foreign gives local units per
    /// one foreign unit. The decimal string is cut, not rounded, to two places: with a local rate
    /// of 80 and a foreign rate of 0.9, 80 / 0.9 = 88.888… and is shown as 88.88.
    /// </summary>
    public string GetAmountText(int index)
    {
        double value = 1;
        string foreignCurr = " / " + GameManager.Instance.pinfo.ForeignCurrency;
        string rateText;
        value *= (GameManager.Instance.pinfo.forexRateLocal / GameManager.Instance.pinfo.forexRateForeign);
        rateText = value.ToString();
        if (rateText.IndexOf(".") > 0)
        {
            // Mathf.Min keeps the cut inside the string when there are fewer than two decimals, so
            // "1.5" stays "1.5". A value with no "." at all, such as "2", is not cut.
            rateText = rateText.Substring(0, Mathf.Min(rateText.Length, (rateText.IndexOf(".") + 3)));
        }
        // For the example above the result is the country name, " | ", its currency code, " 88.88
        // " and then " / " with the foreign code. foreignCurr already starts with a space, so two
        // spaces come before the slash.
        return CountryAndCurrency.countrycurrency[index].CountryName + " | " + CountryAndCurrency.countrycurrency[index].CurrecnyCode
                + " " + rateText + " " + foreignCurr;
    }

    private void LocalCurrencyDropdownCaptionSet()
    {
        LocalCurrencyDropdown.captionText.text = "LOCAL CURRENCY";
    }

    private void ForignDropdownCaptionSet()
    {
        ForigneCurrencyDropdown.captionText.text = "FOREIGN CURRENCY";
    }




    /// <summary>
    /// Each tutorial handler stops every arrow and then starts the arrow for the next control, so
    /// the arrows lead the player through the controls in order.
    /// </summary>
    public void NoofPlayerSliderChange()
    {
        StopAllAnim();
        LocalCurrencyPointerAnim();
    }
    /// <summary>
    /// Cancels the money-amount arrow still waiting in its coroutine, so only the round arrow
    /// shows.
    /// </summary>
    public void GameRoundToggle()
    {
        StopAllAnim();
        GameRoundPointerAnim();
        // Stops the money pointer's wait started earlier, so it does not show.
        StopCoroutine("AmountofMoneyPointerSet");

    }
    public void GameRoundSliderChange()
    {
        StopAllAnim();
        NextButtonPointerAnim();
    }

    /// <summary>
    /// Run by name through StartCoroutine, so that StopCoroutine with the same string can cancel it
    /// during the 1.5 s wait.
    /// </summary>
    IEnumerator AmountofMoneyPointerSet()
    {
        yield return new WaitForSeconds(1.5f);
        AmoutOfMoneyPointerAnim();
    }

    #endregion

    #region GameSelectionScreen2
    /// <summary>
    /// The choices are saved to GameManager and the screen-two tutorial is marked done before the
    /// 18-card check, so both happen even when the check fails and the method returns.
    /// </summary>
    public void Screen2NextBtn()
    {

        SetGameSelectionData();
        StopAnim1();
        PlayerPrefs.SetInt("GameSelectionTutorial1", 0);

        // Only the chosen set's count is tested; the pool can hold any number of cards.
        if (exportProducts.Count != 18)
        {
            CardErrorTxt.text = "** PLEASE SELECT 18 IMPORT AND 18 EXPORT PRODUCTS";
            return;
        }
        CardErrorTxt.text = string.Empty;
        if (GameManager.Instance.gamestatus == GameManager.GameStatus.CreateGame)
        {
            // Blocks a second create while the first is pending; the flag goes back to true in
            // both branches of the callback.
            if (!canCreate)
                return;
            canCreate = false;
            // The handler is assigned before the request is sent and replaces any earlier handler,
            // because this is an assignment, not a subscription.
            ConnectionManager.I.OnGameCreate = (success, message) =>
            {
                if (success)
                {
                    canCreate = true;
                    Debug.Log("Success");
                    GameScreen2FadeOut(true);
                    gamescreen2CanvasGroup.interactable = true;
                }
                else
                {
                    canCreate = true;
                    Debug.Log("creating game failed:  " + message);
                    gamescreen2CanvasGroup.interactable = true;
                    // The popup's OKAY button runs Okaybtn, which fades screen two out along the
                    // back path.
                    GenericPopup.Instance.PopupMessage("CREATING GAME FAILED", message.ToUpper(), "OKAY", Okaybtn, false);
                }
            };
            ConnectionManager.I.CreateGame();
            // Input stays off until the callback turns it back on, whether the request succeeds or
            // fails.
            gamescreen2CanvasGroup.interactable = false;
        }
        else
        {
            if (!canJoin)
                return;
            canJoin = false;    
            // Mirrors the create branch with the join handler and the canJoin flag.
            ConnectionManager.I.OnGameJoined = (success, message) =>
               {
                   if (success)
                   {
                       canJoin = true;
                       Debug.Log("Success join");
                       GameScreen2FadeOut(true);
                       gamescreen2CanvasGroup.interactable = true;
                   }
                   else
                   {
                       canJoin = true;
                       Debug.Log("joining game failed: " + message);
                       GenericPopup.Instance.PopupMessage("JOINING GAME FAILED", message.ToUpper(), "OKAY", Okaybtn, false);
                       gamescreen2CanvasGroup.interactable = true;
                   }
               };
            ConnectionManager.I.JoinGame();
            gamescreen2CanvasGroup.interactable = false;
        }
    }

    /// <summary>
    /// Failure path after a popup: leaves screen two the same way as the back button and clears the
    /// shared status text.
    /// </summary>
    private void Okaybtn()
    {
        GameScreen2FadeOut(false);
        GameManager.Instance.statusText.text = string.Empty;
    }

    /// <summary>
    /// Marks the player Idle and goes on to player selection without sending any create or join
    /// request.
    /// </summary>
    public void Screen2NextBtnTest()
    {
        GameManager.Instance.UpdatePlayerStatus(GameManager.Instance.pinfo.UserID, PlayerInfo.PlayerStatus.Idle, GameManager.Instance.pinfo.AvtarId, GameManager.Instance.pinfo.Username);
        GameScreen2FadeOut(true);
    }

    /// <summary>
    /// Resets both flags so that coming back to this screen does not leave Next blocked.
    /// </summary>
    public void Screen2BackBtn()
    {
        canCreate = true;
        canJoin = true;
        GameScreen2FadeOut(false);
        GameManager.Instance.statusText.text = string.Empty;

    }
    /// <summary>
    /// Same fade as screen one; true ends in GameScreen2AnimCompleteNext and false ends in
    /// GameScreen2AnimCompleteBack.
    /// </summary>
    public void GameScreen2FadeOut(bool Next)
    {
        iTween.ValueTo(GameScreen2Obj, iTween.Hash("from", gamescreen2CanvasGroup.alpha, "to", 0, "time", 0.3f, "onupdate",
         (System.Action<object>)((newVal) =>
         {
             gamescreen2CanvasGroup.alpha = (float)newVal;
         }), "oncomplete", Next ? "GameScreen2AnimCompleteNext" : "GameScreen2AnimCompleteBack", "oncompletetarget", gameObject));
    }
    /// <summary>
    /// Hides screen two and the game canvas, shows player selection, and asks for user data one
    /// second later through Invoke by method name.
    /// </summary>
    private void GameScreen2AnimCompleteNext()
    {
        GameScreen2Status(false);
        GameCanvasStatus(false);
        PlayerSelectionStatus(true);
        Invoke("RequestUserData", 1);
    }

    /// <summary>
    /// Asks the server only when no other players are known yet, so a list that is already filled
    /// is not requested again.
    /// </summary>
    void RequestUserData()
    {
        Debug.Log("Requesting user data before");
        if (GameManager.Instance.otherPlayers == null || GameManager.Instance.otherPlayers.Count == 0)
        {
            Debug.Log("Requesting user data");
            ConnectionManager.I.RequestUserData();
        }
    }

    /// <summary>
    /// When creating, the player goes back to screen one. When joining, the player goes back to the
    /// profile screen and the canvas is hidden, skipping screen one.
    /// </summary>
    private void GameScreen2AnimCompleteBack()
    {
        GameScreen2Status(false);
        if (GameManager.Instance.gamestatus == GameManager.GameStatus.CreateGame)
        {
            GameScreen1Status(true);
        }
        else
        {
            PlayerProfileScreenStatus(true);
            GameCanvasStatus(false);
        }
    }

    /// <summary>
    /// Raising the screen also rewrites every card's price using GameManager's current money
    /// format.
    /// </summary>
    void GameScreen2Status(bool status)
    {
        if (status)
        {
            gamescreen2CanvasGroup.alpha = 1;
            //fill the product cards
            UpdatePrices();
        }
        gamescreen2CanvasGroup.blocksRaycasts = status;
        gamescreen2CanvasGroup.interactable = status;
    }



    /// <summary>
    /// Builds the cards only on the first call, while importproducts is still null; later calls do
    /// nothing. Each card starts in the pool, and its click listener captures that card's own
    /// GameObject, so a click toggles exactly that card.
    /// </summary>
    private void ProductListFill()
    {
        #region My code
        if (importproducts == null)
        {
            importproducts = new Dictionary<GameObject, Transform>();
            exportProducts = new Dictionary<GameObject, Transform>();
            exportList = new List<ProductManager.Product>();
            importList = new List<ProductManager.Product>();
            object_productMaping = new Dictionary<GameObject, ProductManager.Product>();
            for (int i = 0; i < GameProductList.Count; i++)
            {
                GameObject Gtemp = Instantiate(ProductInfo);
                Transform Ttemp = Gtemp.transform;
                Ttemp.GetChild(0).GetComponent<Text>().text = GameProductList[i].ProductName;
                // Starting label in "#,##0" format, so 12500 shows as "12,500 USD"; UpdatePrices
                // replaces it when screen two is shown.
                Ttemp.GetChild(1).GetComponentInChildren<Text>().text = GameProductList[i].ProductPrice.ToString("#,##0") + " USD";
                // Setting transform.parent keeps the world position, so local z, scale and
                // rotation are reset afterwards to fit the card into the content row.
                Ttemp.parent = ProductContent.transform;
                Ttemp.localPosition = new Vector3(Ttemp.localPosition.x, Ttemp.localPosition.y, 0);
                Ttemp.localScale = new Vector3(1, 1, 1);
                Ttemp.localRotation = Quaternion.identity;
                Button Btemp = Gtemp.GetComponent<Button>();
                Btemp.onClick.RemoveAllListeners();
                int ind = i;
                Btemp.onClick.AddListener(() =>
                {
                    SelectedProductCardButtonEvent(Gtemp);
                });
                // The card goes into the pool dictionary, the card-to-product map and the pool
                // list together, which keeps the collections in step from the start.
                importproducts.Add(Gtemp, Ttemp);
                object_productMaping.Add(Gtemp, GameProductList[i]);

                importList.Add(GameProductList[i]);
            }


        }


       #endregion
    }

    /// <summary>
    /// Uses object_productMaping to get each card's price, so both the pool and the chosen set are
    /// updated wherever a card currently sits.
    /// </summary>
    public void UpdatePrices()
    {
        foreach (KeyValuePair<GameObject, Transform> card in importproducts)
        {
            card.Value.GetChild(1).GetComponentInChildren<Text>().text = GameManager.Instance.GetAmountString(object_productMaping[card.Key].ProductPrice, false);
        }
        foreach (KeyValuePair<GameObject, Transform> card in exportProducts)
        {
            card.Value.GetChild(1).GetComponentInChildren<Text>().text = GameManager.Instance.GetAmountString(object_productMaping[card.Key].ProductPrice,false);
        }
    }

    #region Productbutton card click
    /// <summary>
    /// Moves the product at ind from GameProductList to SelectedGameProductList while fewer than 18
    /// are selected, then refreshes the counters from the card dictionaries rather than from these
    /// lists.
    /// </summary>
    void ProductCardButtonEvent(int ind)
    {
        if (SelectedGameProductList.Count < 18)
        {
            ProductManager.Product temp = GameProductList[ind];
            GameProductList.RemoveAt(ind);

            SelectedGameProductList.Add(temp);
            ProductSelectedFill();
            ProductListFill();
            Indexupdate(importproducts.Count,exportProducts.Count);
        }
    }

    /// <summary>
    /// A count is green only when it is exactly 18 and red otherwise: 17 shows red "17/ 18" and 19
    /// also shows red. Callers pass the pool count first, so a pool of 18 cards also moves the
    /// tutorial arrow to Next.
    /// </summary>
    void Indexupdate(int ProductCount,int SelectedProductCount)
    {
        if (ProductCount == 18)
            ProductCountText.text = "<color=green>" + ProductCount + "</color>/ 18";
        else
            ProductCountText.text = "<color=red>" + ProductCount + "</color>/ 18";

        if (SelectedProductCount == 18)
            SelectedProductCountText.text = "<color=green>" + SelectedProductCount + "</color>/ 18";
        else
            SelectedProductCountText.text = "<color=red>" + SelectedProductCount + "</color>/ 18";

        Productscroll.velocity += new Vector2(updateVelocity, 0);
        SelectedProdcutScroll.velocity += new Vector2(-updateVelocity, 0);

        if (ProductCount == 18)
        {
            StopAnim1();
            NextButtonPointerS2Anim();
        }

    }
  
    /// <summary>
    /// A chosen card goes back to the pool and any other card is chosen; the counters refresh after
    /// either move.
    /// </summary>
    void SelectedProductCardButtonEvent(GameObject g)
    {

       if (exportProducts.ContainsKey(g))
        {
            DeselectProduct(g);
       }
        else
        {
            SelectProduct(g);
        }
       Indexupdate(importproducts.Count, exportProducts.Count);
    }

    #endregion
    #region Product selected card click
    /// <summary>
    /// Only writes a log line.
    /// </summary>
    void ProductSelectedFill()
    {
        Debug.Log("filling");
    }




    #endregion


    #region Random product selected fill
    /// <summary>
    /// Moves randomly picked products from GameProductList to SelectedGameProductList, one every
    /// 0.1 s, until exactly 18 remain in GameProductList. System.Random.Next leaves out its upper
    /// bound, so every remaining index can be picked.
    /// </summary>
    IEnumerator RandomListFill()
    {
        System.Random rnd = new System.Random();
        while (GameProductList.Count != 18)
        {
            int index = rnd.Next(0, (GameProductList.Count));
            SelectedGameProductList.Add(GameProductList[index]);
            GameProductList.RemoveAt(index);
            ProductSelectedFill();
            ProductListFill();
            Indexupdate(GameProductList.Count, SelectedGameProductList.Count);
            yield return new WaitForSeconds(.1f);
        }
    }

   /// <summary>
   /// g must be in the pool and not yet chosen, because Dictionary.Add throws on a duplicate key.
   /// The card moves from the pool dictionary and list to the chosen ones, is re-parented under
   /// selectedParent and turns green. List.Remove takes out the first matching product.
   /// </summary>
   public void SelectProduct(GameObject g)
   {
        SoundManager.instance.ProductSelectionSound();
        importproducts.Remove(g);
        importList.Remove(object_productMaping[g]);
        exportProducts.Add(g, g.transform);
        exportList.Add(object_productMaping[g]);
        exportProducts[g].parent = selectedParent;
        g.GetComponent<Image>().sprite = greenSprite;
        StopAnim1();
    }

    /// <summary>
    /// The reverse of SelectProduct. The product is appended to the end of importList, so the pool
    /// list order changes after a round trip; the card turns red under deselectedParent.
    /// </summary>
    public void DeselectProduct(GameObject g)
    {
        SoundManager.instance.ProductSelectionSound();
        exportProducts.Remove(g);
        exportList.Remove(object_productMaping[g]);
        importList.Add(object_productMaping[g]);
        importproducts.Add(g, g.transform);
        importproducts[g].parent = deselectedParent;
        g.GetComponent<Image>().sprite = redSprite;
    }

    IEnumerator AutoFillList()
    {
        while (exportProducts.Count < 18)
        {
            // Random.Range with int arguments never returns its upper bound, so passing Count
            // lets every entry be picked. One card moves each frame until 18 are picked; the
            // second loop removes any picks above 18.
            SelectProduct(importproducts.ElementAt(Random.Range(0, importproducts.Count)).Key);
            Indexupdate(importproducts.Count, exportProducts.Count);
            yield return 0;

        }
        // Removes random chosen cards, one per frame, until exactly 18 are left.
        while (exportProducts.Count > 18)
        {
            DeselectProduct(exportProducts.ElementAt(Random.Range(0, exportProducts.Count)).Key);
            Indexupdate(importproducts.Count, exportProducts.Count);
            yield return 0;
        }
        yield return 0;
    }

    /// <summary>
    /// Only turning the toggle on starts the auto-fill; turning it off does not undo the picks.
    /// </summary>
    public void RandomProdcutSelectFill(Toggle chk)
    {
        
        if (chk.isOn)
        {
           StartCoroutine(AutoFillList());
        }
    }
    #endregion


    /// <summary>
    /// Each scroll button adds or removes 400 units of horizontal velocity, so repeated presses add
    /// up.
    /// </summary>
    public void NextButtonProduct()
    {
        Productscroll.velocity += new Vector2(400, 0);
    }
    public void PreviousButtonProduct()
    {
        Productscroll.velocity -= new Vector2(400, 0);
    }
    public void NextButtonSelectedProduct()
    {
        SelectedProdcutScroll.velocity += new Vector2(400, 0);
    }
    public void PreviousButtonSelectedProduct()
    {
        SelectedProdcutScroll.velocity -= new Vector2(400, 0);
    }

    /// <summary>
    /// Moves the tutorial on from the trade direction toggle to the trade-in arrow, with the manual
    /// arrow following after its delay.
    /// </summary>
    public void TradeDirectionToggle()
    {
        StopAnim1();
        TradeInPointerAnim();
        StartCoroutine("ManualPointerAnim");
    }

    public void TradeInToggle()
    {
        StopAnim1();
        SelectProductPointerAnim();
    }
    #endregion
    #region Reset Game screen
    /// <summary>
    /// Puts the sliders back to 2, 2 and 1, restores both dropdowns from PlayerPrefs (-1 when never
    /// saved), reruns the foreign-currency handler, resets the toggle groups and moves every chosen
    /// card back to the pool.
    /// </summary>
    public void ResetGameScreen()
    {
        NoofPlayerSlider.value = 2;
        GameRoundSlider.value = 2;
        AmountofMoneySlider.value = 1;
        // The stored number is read as an entry in countrycurrency, and that entry's currency code
        // chooses dropdown position 1 for EUR, 2 for GBP or 0 for USD. Any other code leaves the
        // number as it was read.
        int currentIndex = PlayerPrefs.GetInt(ppForeignCurrency, -1);
        if (currentIndex == -1) { currentIndex = -1; }
        else if (CountryAndCurrency.countrycurrency[currentIndex].CurrecnyCode.Equals("EUR")) { currentIndex = 1; }
        else if (CountryAndCurrency.countrycurrency[currentIndex].CurrecnyCode.Equals("GBP")) { currentIndex = 2; }
        else if (CountryAndCurrency.countrycurrency[currentIndex].CurrecnyCode.Equals("USD")) { currentIndex = 0; }
        ForigneCurrencyDropdown.value = currentIndex;
        LocalCurrencyDropdown.value = PlayerPrefs.GetInt(ppLocalCurrency, -1);
        // RefreshShownValue writes the caption of the option at the new value, replacing the
        // placeholder texts set in Start.
        ForigneCurrencyDropdown.RefreshShownValue();
        LocalCurrencyDropdown.RefreshShownValue();
        CardErrorTxt.text = string.Empty;
        CurrencyDetailsTxt.text = string.Empty;

        // Runs after the captions are refreshed, because the handler reads the caption text to
        // choose the foreign rate and rebuild the details.
        OnvalueChangeForignCurrencyDropdown();

        ResetToggle(ProductToggglegroup);
        ResetToggle(TradeDirectionTogglegroup);
        ResetToggle(GameTypeTogglegroup);
        ResetProductData();

    }

    /// <summary>
    /// Each DeselectProduct call removes one entry from exportProducts, so the loop ends when the
    /// set is empty. The null check covers a call made before ProductListFill has created the
    /// dictionaries.
    /// </summary>
    private void ResetProductData()
    {
        if (exportProducts != null)
        {
            while (exportProducts.Count > 0)
            {
                DeselectProduct(exportProducts.ElementAt(0).Key);
            }
        }
    }

    /// <summary>
    /// allowSwitchOff is turned on for the loop so that toggles can be switched off without the
    /// group forcing one back on, and is turned off again at the end. Toggles are matched by
    /// GameObject name, and names not listed here are left as they are.
    /// </summary>
    private void ResetToggle(ToggleGroup group)
    {
        group.allowSwitchOff = true;
        foreach (Toggle chk in group.GetComponentsInChildren<Toggle>())
        {

            if (chk.name == "Automatic")
            {

                chk.isOn = false;
                // Refreshes the counters when automatic fill is switched off.
                Indexupdate(importproducts.Count, exportProducts.Count);
            }
            if (chk.name == "Manual")
            {
                chk.isOn = true;
            }
            if (chk.name == "Import")
            {
                chk.isOn = true;
            }
            if (chk.name == "Export")
            {
                chk.isOn = false;
            }


            if (chk.name == "GameofRound")
            {
                chk.isOn = true;
            }
            if (chk.name == "AmountofMoney")
            {
                chk.isOn = false;
            }
        }
        group.allowSwitchOff = false;
    }

    #endregion

    #region ScreenChange
    /// <summary>
    /// Alpha is always set to 1 whatever the status. The profile manager is enabled and this screen
    /// is reset each time the profile screen is shown.
    /// </summary>
    void PlayerProfileScreenStatus(bool status)
    {
        playerProfileCanvasGroup.GetComponent <PlayerProfileScreenManager> ().enabled = true;
        ResetGameScreen();
        playerProfileCanvasGroup.alpha = 1;
        playerProfileCanvasGroup.blocksRaycasts = status;
        playerProfileCanvasGroup.interactable = status;
    }

    /// <summary>
    /// Sets GameManager's current screen before enabling the player-selection manager and showing
    /// its group.
    /// </summary>
    void PlayerSelectionStatus(bool status)
    {
        GameManager.Instance.currentScreen = GameManager.ScreenManager.PlayerSelectionScreen;
        PlayerSelectionObj.GetComponent<PlayerSelectionScreenManager>().enabled = true;
        playerSelectionCanvasGroup.alpha = 1;
        playerSelectionCanvasGroup.blocksRaycasts = status;
        playerSelectionCanvasGroup.interactable = status;
    }
    #endregion

    /// <summary>
    /// Set game selection screen data in game manager
    /// </summary>
    private void SetGameSelectionData()
    {
        // Reads the player count, the currency captions, the game type, the type's value and the
        // trade direction from the UI.
        int noofplayer = (int)NoofPlayerSlider.value;
        string localcurrency = LocalCurrencyDropdown.captionText.text;
        string foriegncurrency = ForigneCurrencyDropdown.captionText.text;

        // An untouched foreign dropdown still shows its placeholder, so the default "US DOLLARS"
        // is used to match Start.
        if (ForigneCurrencyDropdown.captionText.text == "FOREIGN CURRENCY")
        {
            foriegncurrency = "US DOLLARS";
        }

        // The active toggle's GameObject name chooses the game mode.
        string gametype = ToggleGroupExtension.GetActive(GameTypeTogglegroup).name;
        int gametypeValue = 0;

        if (gametype == "AmountofMoney")
        {

            // Money mode maps slider steps 1–5 to 3, 6, 10, 15 and 20, so step 3 gives 10. Any
            // other slider value leaves gametypeValue at 0.
            switch ((int)AmountofMoneySlider.value)
            {
                case 1: gametypeValue = 3; break;
                case 2: gametypeValue = 6; break;
                case 3: gametypeValue = 10; break;
                case 4: gametypeValue = 15; break;
                case 5: gametypeValue = 20; break;
            }
        }
        else
        {
            // Rounds mode passes the slider value through as a whole number.
            gametypeValue = (int)GameRoundSlider.value;
        }


        string tradedirection = ToggleGroupExtension.GetActive(TradeDirectionTogglegroup).name;

        UnityEngine.Debug.Log("Setting user data from ui " + noofplayer + "  " + localcurrency + "  " + foriegncurrency + "  " + gametype + "  " + tradedirection);
        
        // New lists are passed on, so later card moves that change exportList or importList do not
        // change what GameManager was given.
        List<ProductManager.Product> final_ExportProducts = new List<ProductManager.Product>();
        List<ProductManager.Product> final_ImportProducts = new List<ProductManager.Product>();
        final_ExportProducts.AddRange(exportList);
        final_ImportProducts.AddRange(importList);
        for (int i = 0; i < final_ImportProducts.Count; i++)
        {
            Debug.Log(i + ": " + final_ImportProducts[i].ProductName);
        }


        // Creating passes every setting. Joining passes only the trade direction and the two
        // product lists.
        if (GameManager.Instance.gamestatus == GameManager.GameStatus.CreateGame)
        {
            UnityEngine.Debug.Log("finalImportProducts : " + final_ImportProducts.Count);
            GameManager.Instance.SetCreateGameSelection(noofplayer, localcurrency, foriegncurrency, gametype, gametypeValue, tradedirection, final_ExportProducts, final_ImportProducts);
        }
        else
        {
            GameManager.Instance.SetJoinGameSelection(tradedirection, final_ExportProducts, final_ImportProducts);
        }

    }
    /// <summary>
    /// Resets the bank slider and shows the full net worth next to a zero in-game amount.
    /// </summary>
    public void BankBtn()
    {
        BankSlider.value = 0;
        Networthamount.text = GameManager.Instance.GetAmountString(GameManager.Instance.pinfo.Currentnetworth, false);
        UseInGame.text = GameManager.Instance.GetAmountString(0, false);

    }

    public void SelectBankAmount(Slider Aslider)
    {
        UnityEngine.Debug.Log("Amount==>" + Aslider.value);

        // The slider picks quarters of net worth: with a net worth of 1000, a value of 2 gives
        // 1000 × 2 / 4 = 500. The 4d keeps the division in floating point.
        GameManager.Instance.pinfo.CurrentnetworthInGame = GameManager.Instance.pinfo.Currentnetworth * Aslider.value / 4d;
        UseInGame.text = GameManager.Instance.GetAmountString(GameManager.Instance.pinfo.CurrentnetworthInGame, false);

    }
    public void BankCancel()
    {
        // Applies the same quarter formula using BankSlider's current value.
        GameManager.Instance.pinfo.CurrentnetworthInGame = GameManager.Instance.pinfo.Currentnetworth * BankSlider.value / 4d;
    }


    #region Game screen 1 tutorial
    /// <summary>
    /// Each screen-one arrow starts only while IstutorialPlay is set; the matching stop methods run
    /// whether or not the flag is set.
    /// </summary>
    private void NoofPlayerPointerAnim()
    {
        if (IstutorialPlay)
        {
            NoofPlayerPointer.GetComponent<TutorialAnim>().ArrowAnim(0 - 408);
        }
    }
    private void NoofPlayerPointerAnimStop()
    {
        NoofPlayerPointer.GetComponent<TutorialAnim>().StopAnim();
    }
    private void LocalCurrencyPointerAnim()
    {
        if (IstutorialPlay)
        {
            LocalCurrencyPointer.GetComponent<TutorialAnim>().ArrowAnim(0 - 408);
        }
    }
    private void LocalCurrencyPointerAnimStop()
    {
        LocalCurrencyPointer.GetComponent<TutorialAnim>().StopAnim();
    }

    private void ForignCurrencyPointerAnim()
    {
        if (IstutorialPlay)
        {
            ForignCurrencyPointer.GetComponent<TutorialAnim>().ArrowAnim(0 - 408);
        }
    }
    private void ForignCurrencyPointerAnimStop()
    {
        ForignCurrencyPointer.GetComponent<TutorialAnim>().StopAnim();
    }

    private void GameTypePointerAnim()
    {
        if (IstutorialPlay)
        {
            GameTypePointer.GetComponent<TutorialAnim>().ArrowAnim(0 - 408);
        }
    }
    private void GameTypePointerAnimStop()
    {
        GameTypePointer.GetComponent<TutorialAnim>().StopAnim();
    }
    private void AmoutOfMoneyPointerAnim()
    {

        if (IstutorialPlay)
        {
            AmountOfMoneyPointer.GetComponent<TutorialAnim>().ArrowAnim(0 - 408);
        }
    }
    private void AmountOfMoneyPointerAnimStop()
    {
        AmountOfMoneyPointer.GetComponent<TutorialAnim>().StopAnim();
    }
    private void GameRoundPointerAnim()
    {
        if (IstutorialPlay)
        {
            GameRoundPointer.GetComponent<TutorialAnim>().ArrowAnim(0 - 408);
        }
    }
    private void GameRoundPointerAnimStop()
    {
        GameRoundPointer.GetComponent<TutorialAnim>().StopAnim();
    }

  
    private void NextButtonPointerAnim()
    {
        if (IstutorialPlay)
        {
            NextButtonPointer.GetComponent<TutorialAnim>().ArrowAnim(0 - 408);
        }
    }

    private void NextButtonPointerAnimStop()
    {
        NextButtonPointer.GetComponent<TutorialAnim>().StopAnim();
    }

    /// <summary>
    /// Stops all seven screen-one arrows, but only while IstutorialPlay is set.
    /// </summary>
    private void StopAllAnim()
    {
        if (IstutorialPlay)
        {
            NoofPlayerPointerAnimStop();
            LocalCurrencyPointerAnimStop();
            ForignCurrencyPointerAnimStop();
            GameTypePointerAnimStop();
            AmountOfMoneyPointerAnimStop();
            GameRoundPointerAnimStop();
            NextButtonPointerAnimStop();
        }
    }
    #endregion

    #region Game screen2 tutrial
   
    private void TradeDirectionPointerAnim()
    {
        if (IstutorialPlay1)
        {
            TradeDirectionPointer.GetComponent<TutorialAnim>().ArrowAnim(0 - 408);
        }
    }
    private void TradeDirectionPointerAnimStop()
    {
        TradeDirectionPointer.GetComponent<TutorialAnim>().StopAnim();
    }

    /// <summary>
    /// The flag is checked after the 1.5 s wait, so the arrow does not appear if the tutorial state
    /// changed in the meantime; StopAnim1 can also cancel the wait by name.
    /// </summary>
    IEnumerator ExportPointerAnim()
    {
        yield return new WaitForSeconds(1.5f);
        if (IstutorialPlay1)
        {
            ExportPointer.GetComponent<TutorialAnim>().ArrowAnim(0);
        }
    }
    private void ExportPointerStopAnim()
    {
        ExportPointer.GetComponent<TutorialAnim>().StopAnim();
    }

    private void TradeInPointerAnim()
    {
        if (IstutorialPlay1)
        {
            TradeInPointer.GetComponent<TutorialAnim>().ArrowAnim(0 - 408);
        }
    }
    private void TradeInPointerAnimStop()
    {
        TradeInPointer.GetComponent<TutorialAnim>().StopAnim();
    }
    IEnumerator ManualPointerAnim()
    {
        yield return new WaitForSeconds(1.5f);
        if (IstutorialPlay1)
        {
            ManualPointer.GetComponent<TutorialAnim>().ArrowAnim(0);
        }
    }
    private void ManualPointerAnimStop()
    {
        ManualPointer.GetComponent<TutorialAnim>().StopAnim();
    }

    private void SelectProductPointerAnim()
    {
        if (IstutorialPlay1)
        {
            SelectProductPointer.GetComponent<TutorialAnim>().ArrowAnim(0);
            // The hint text is shown along with the arrow, and SelectProductPointerAnimStop hides
            // it again.
            SelectProductPointertxt.GetComponent<Text>().enabled=true;
        }
    }
    private void SelectProductPointerAnimStop()
    {
        SelectProductPointer.GetComponent<TutorialAnim>().StopAnim();
        SelectProductPointertxt.GetComponent<Text>().enabled = false;
    }
    private void NextButtonPointerS2Anim()
    {
        if (IstutorialPlay1)
        {
            NextButtonPointerS2.GetComponent<TutorialAnim>().ArrowAnim(0);
        }
    }

    private void NextButtonPointerS2AnimStop()
    {
        NextButtonPointerS2.GetComponent<TutorialAnim>().StopAnim();
    }
    /// <summary>
    /// Cancels both delayed screen-two coroutines by name, stops every screen-two arrow and hides
    /// the hint text, but only while IstutorialPlay1 is set.
    /// </summary>
    private void StopAnim1()
    {
        if (IstutorialPlay1)
        {
            TradeDirectionPointerAnimStop();
            StopCoroutine("ExportPointerAnim");
            StopCoroutine("ManualPointerAnim");
            ExportPointerStopAnim();
            TradeInPointerAnimStop();
            ManualPointerAnimStop();
            SelectProductPointerAnimStop();
            NextButtonPointerS2AnimStop();
        }
    }
    #endregion
}
