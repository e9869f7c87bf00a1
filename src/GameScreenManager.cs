/*
 * Runs the in-game screen: the local player's panel, the slots for other players, turn timers, the
 * interest, inflation and global gauges, the board labels, the trade-direction popup, settings,
 * sound toggles and the bank transfer. OnEnable subscribes to ConnectionManager and GameManager
 * events and reads the shared player info. OnDisable unsubscribes, zeroes the gauges and clears
 * GameManager's otherPlayers. SetOtherPlayer renames each slot to a UserID, and PlayerTurnSet and
 * SetPlayerDisconnect find slots by that name, so it must run before them. Every animation is an
 * iTween ValueTo whose onupdate lambda writes the value, and leaving the game ends in a fade whose
 * completion callback is named by string.
 */
using ExitGames.Client.Photon;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameScreenManager : MonoBehaviour
{
    /// <summary>
    /// Local player's avatar; its Button gets the profile and sound listeners in
    /// SetPlayerDataOnScreen.
    /// </summary>
    public Image playerAvtar;
    public Text Playername, playerAmountTxt;
    public Button[] PlayersData;

    //Rate Update Data
    public Image IntrestImg;
    public Text IntrestTxt;
    public Image InFlactionImg;
    public Text InflactionTxt;
    /// <summary>
    /// The global gauge's fill is the incoming amount divided by 100,000,000, set by SetGlobalBot.
    /// </summary>
    public Image GlobalbotImg;
    public Text GlobalbotTxt;
    public Image PlayerCounter;

    public Zoom zoomobj;
    public Dice diceScript;

    /// <summary>
    /// Set by the constructor. Every other script reaches this screen through it, and Awake
    /// compares against it to drop duplicates.
    /// </summary>
    public static GameScreenManager Instance;

    public GameObject GameScreenObj, playerprofileObj, SignupObj;
    public Transform MyCard;
    public Text interestRateText;

    public PlayerInfo pinfo;
    /// <summary>
    /// Slots for players. SetOtherPlayer renames each active slot to a UserID, and its child 0
    /// holds the Image used as that player's turn timer.
    /// </summary>
    public GameObject[] OtherPlayerObj;

    public GameObject TurnchangepopupObj, SettingpopupObj;
    public Text ForexRateTextTurnChnagePopup;
    public Image ForeignFlag, LocalFlag;
    public ToggleGroup group;

    public Text Statustxt;
    /// <summary>
    /// Toggled by SettingBtn to pick the settings panel's target y; OnEnable sets it to true, so
    /// the first press tweens to 57.
    /// </summary>
    bool SettingOpen;

    /// <summary>
    /// True while the dice-pointer tutorial is showing; DiceBtn ends the tutorial and saves the key
    /// that stops it from starting again.
    /// </summary>
    public bool IstutorialPlay;
    public GameObject DicePointer;
    public Toggle Musictoggle, Sfxtoggle;

    //InBank
    public Slider BankSlider;
    public Text Currentaccounttxt;
    public Text Reserveaccounttxt;

    //TOWIN
    public Text ToWinText, RoundsText;
    public GameObject ToWinObject, RoundsObject;

    /// <summary>
    /// The timer Image from the last slot whose turn started; the next turn, or a turn-change
    /// event, stops its tween and empties its fill.
    /// </summary>
    public GameObject lastPlayerObject;
    public DateTime myTurnStartUTCTime;

    /// <summary>
    /// A MonoBehaviour constructor runs outside Unity's normal lifecycle and may call no Unity API.
    /// It keeps the first instance in Instance, which the lobby reads before the screen is first
    /// shown; Awake destroys any later one.
    /// </summary>
    private GameScreenManager()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Awake()
    {
        // Only the instance stored by the constructor survives; any other copy destroys its whole
        // GameObject.
        if (Instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnEnable()
    {
        // Copies the reference from GameManager, so edits made through pinfo here also change
        // GameManager's player info.
        pinfo = GameManager.Instance.pinfo;
        SetPlayerDataOnScreen();
        GameManager.Instance.currentScreen = GameManager.ScreenManager.GamePlayScreen;

        // Each += here has a matching -= in OnDisable, so enabling the screen again does not
        // double the handlers.
        ConnectionManager.I.onTurnchangeEvent += StopPlayerTurnAnimation;
        ConnectionManager.I.OnInterestRateChanged += SetIntrest;
        ConnectionManager.I.OnGBOTChanged += SetGlobalBot;
        ConnectionManager.I.OnInflationRateChanged += SetInflaction;
        GameManager.Instance.playerStatusChanged += SetPlayerDisconnect;

        ConnectionManager.I.OnDisconnect += LeftGamePopup;
        // Puts the settings panel at y 603 and sets SettingOpen to true, so every visit starts in
        // the same state before the first SettingBtn press.
        SettingPopupReset();
        SettingOpen = true;

        // The tutorial runs only when the key is absent; DiceBtn writes the key, and its stored
        // value is never read.
        if (!PlayerPrefs.HasKey("GameScreenTutorial"))
        {
            IstutorialPlay = true;
            DicePointerAnim();
        }
        GetSfx();
        GetMusic();
    }



    private void OnDisable()
    {
        // Passing zero tweens each gauge back to empty, and SetIntrest and SetInflaction also turn
        // it green and clockwise, so the next game starts from zero.
        SetIntrest(0.0f);
        SetGlobalBot(0.0f);
        SetInflaction(0.0f);

        ConnectionManager.I.onTurnchangeEvent -= StopPlayerTurnAnimation;
        ConnectionManager.I.OnInterestRateChanged -= SetIntrest;
        ConnectionManager.I.OnGBOTChanged -= SetGlobalBot;
        ConnectionManager.I.OnInflationRateChanged -= SetInflaction;
        GameManager.Instance.playerStatusChanged -= SetPlayerDisconnect;
        ConnectionManager.I.OnDisconnect -= LeftGamePopup;

        // otherPlayers belongs to GameManager, so clearing it here also empties the list for every
        // other reader; SetOtherPlayer must then be fed again before slots can be matched.
        if (GameManager.Instance.otherPlayers != null && GameManager.Instance.otherPlayers.Count > 0)
        {
            Debug.Log("OtherPlayers cleared --------------------------------------------");
            GameManager.Instance.otherPlayers.Clear();
        }

    }

    #region OtherPlayerProfile

    /// <summary>
    /// The dictionary must hold no more entries than OtherPlayerObj has slots, or indexing throws.
    /// Slots after the last entry are hidden.
    /// </summary>
    public void SetOtherPlayer()
    {
        int i = 0;
        foreach (KeyValuePair<string, PlayerInfo> opInfo in GameManager.Instance.otherPlayers)
        {
            PlayerInfo otherPlayer = opInfo.Value;
            // When an entry is the local player, the slot shows GameManager's own pinfo instead of
            // the copy stored in the dictionary.
            if (opInfo.Value.UserID.Equals(GameManager.Instance.pinfo.UserID))
            {
                otherPlayer = GameManager.Instance.pinfo;
            }

            // The slot name becomes the UserID; PlayerTurnSet and SetPlayerDisconnect find slots
            // by this name.
            OtherPlayerObj[i].SetActive(true);
            OtherPlayerObj[i].gameObject.name = otherPlayer.UserID;
            OtherPlayerObj[i].GetComponent<Image>().sprite = GameManager.Instance.AvtartSprite(otherPlayer.AvtarId);
            OtherPlayerObj[i].GetComponent<Button>().onClick.RemoveAllListeners();
            OtherPlayerObj[i].GetComponent<Button>().interactable = true;
            // Per-iteration copies: the lambda reads otheri, so each button opens its own player's
            // profile; it does not see the shared loop counter.
            PlayerInfo otheri = otherPlayer;
            Debug.Log(otheri.Username);
            int value = i;
            OtherPlayerObj[value].GetComponent<Button>().onClick.AddListener(() =>
            {
                Debug.Log(otheri.UserID + " : " + otheri.AvtarId);
                GameScreenObj.GetComponent<Playerprofile>().SetPlayerProfile(otheri);
                SoundManager.instance.PopupOpenSound();

            });
            i++;
        }
        while (i < OtherPlayerObj.Length)
        {
            OtherPlayerObj[i++].SetActive(false);
        }
    }

    /// <summary>
    /// Called on every status change. Only DISCONNECTED has an effect: the slot's button is
    /// disabled and the token is hidden. No other status turns them back on.
    /// </summary>
    public void SetPlayerDisconnect(PlayerInfo pinfo)
    {
        for (int i = 0; i < OtherPlayerObj.Length; i++)
        {
            if (OtherPlayerObj[i].gameObject.name == pinfo.UserID)
            {
                if (pinfo.status == PlayerInfo.PlayerConnectionStatus.DISCONNECTED)
                {
                    SoundManager.instance.PlayeroutSound();
                    OtherPlayerObj[i].GetComponent<Button>().interactable = false;
                    // The token lookup is guarded because a player may have no token on the board.
                    if (PlayerCounterMovement.instance.playerTokens.ContainsKey(pinfo.UserID))
                    {
                        PlayerCounterMovement.instance.playerTokens[pinfo.UserID].gameObject.SetActive(false);
                    }
                }

            }
        }
    }
    #endregion


    /// <summary>
    /// Only a timeout and a server-side disconnect show a popup; any other status code is ignored.
    /// Both popups lead to PlayerLeftGame when OKAY is pressed.
    /// </summary>
    void LeftGamePopup(StatusCode status)
    {

        if (status == StatusCode.TimeoutDisconnect)
        {
            GenericPopup.Instance.PopupMessage("MESSAGE", "SOMETHING WENT WRONG PLEASE TRY AGAIN.", "OKAY", PlayerLeftGame, false);
        }

        if (status == StatusCode.DisconnectByServerLogic)
        {
            GenericPopup.Instance.PopupMessage("MESSAGE", "DISCONNECTED BY SERVER", "OKAY", PlayerLeftGame, false);
        }
    }

    void PlayerLeftGame()
    {
        GameScreenFadeout();
    }

    /// <summary>
    /// Uses the pinfo field, which OnEnable has just set.
    /// </summary>
    public void SetPlayerDataOnScreen()
    {
        playerAvtar.sprite = GameManager.Instance.AvtartSprite(pinfo.AvtarId);
        // Clears old listeners first, so repeated OnEnable calls do not stack duplicates. Two
        // listeners follow: one opens the profile and one plays the sound.
        playerAvtar.GetComponent<Button>().onClick.RemoveAllListeners();
        playerAvtar.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The lambda captures this, so it reads the pinfo field when clicked, not when the
            // listener was added.
            GameScreenObj.GetComponent<Playerprofile>().SetPlayerProfile(pinfo);
        });

        playerAvtar.GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.instance.PopupOpenSound();
        });

        string localCurrency = pinfo.LocalCurrency;
        string foreignCurrency = pinfo.ForeignCurrency;
        playerAmountTxt.text = GameManager.Instance.PlayerAmountFill(true);
        Playername.text = pinfo.Username.ToUpper();

    }
    /// <summary>
    /// Refreshes the amount text and, in MTM games only, the to-win figure.
    /// </summary>
    public void PlayerAmountUpdate()
    {
        playerAmountTxt.text = GameManager.Instance.PlayerAmountFill(false);
        Debug.Log("Game win value: " + GameManager.Instance.gameVal * 1000000);
        Debug.Log("Game amount: " + GameManager.Instance.pinfo.gameAmount);
        if (GameManager.Instance.gameType == GameManager.GameType.MTM)
        {
            // gameVal is in millions. With gameVal 2 and gameAmount 1,500,000, the to-win text
            // shows 500,000.
            ToWinText.text = GameManager.Instance.GetAmountString(GameManager.Instance.gameVal * 1000000 - GameManager.Instance.pinfo.gameAmount, true);
        }
    }
    #region TurnChangeHandlers

    /// <summary>
    /// Starts a full turn timer for the slot named playername. The previous slot's tween is stopped
    /// and its fill reset first. If no slot matches, nothing new starts and lastPlayerObject keeps
    /// the old, stopped reference.
    /// </summary>
    public void PlayerTurnSet(string playername, float timer)
    {
        if (lastPlayerObject != null)
        {
            iTween.Stop(lastPlayerObject);
            lastPlayerObject.GetComponent<Image>().fillAmount = 0;
        }

        Debug.Log("SetPlayerTurnout" + playername + " other count:" + OtherPlayerObj.Length);
        for (int i = 0; i < OtherPlayerObj.Length; i++)
        {
            if (OtherPlayerObj[i].gameObject.name == playername)
            {
                // Child 0 of the slot is the radial Image that fills from 0 to 1 over the turn.
                GameObject myPlayer = OtherPlayerObj[i].transform.GetChild(0).gameObject;
                AnimationofPlayerTrun(OtherPlayerObj[i]);
                AnimationofTimer(myPlayer.GetComponent<Image>(), timer);
                lastPlayerObject = myPlayer;
                return;
            }
        }

    }

    /// <summary>
    /// Resumes a turn part-way through: the fill starts at StartVal and reaches 1 after timer
    /// seconds. With StartVal 0.5 and timer 15, the fill runs from half to full over 15 seconds.
    /// </summary>
    public void PlayerTurnSet(string playername, float StartVal, float timer)
    {

        if (lastPlayerObject != null)
        {
            iTween.Stop(lastPlayerObject);
            lastPlayerObject.GetComponent<Image>().fillAmount = 0;
        }

        Debug.Log("Recovery SetPlayerTurnout" + playername + " other count:" + OtherPlayerObj.Length);
        for (int i = 0; i < OtherPlayerObj.Length; i++)
        {
            if (OtherPlayerObj[i].gameObject.name == playername)
            {
                GameObject myPlayer = OtherPlayerObj[i].transform.GetChild(0).gameObject;
                AnimationofPlayerTrun(OtherPlayerObj[i]);
                AnimationofTimer(myPlayer.GetComponent<Image>(), StartVal, timer);
                lastPlayerObject = myPlayer;
                return;
            }
        }

    }

    /// <summary>
    /// Hooked to onTurnchangeEvent; it only stops and empties the last timer and leaves the slot's
    /// scale alone.
    /// </summary>
    public void StopPlayerTurnAnimation()
    {
        if (lastPlayerObject != null)
        {
            iTween.Stop(lastPlayerObject);
            lastPlayerObject.GetComponent<Image>().fillAmount = 0;
        }
    }
    #endregion
    public void HomeBtn()
    {
        GameScreenFadeout();
    }

    #region Screenfadein/out
    /// <summary>
    /// Fades GameScreenObj's CanvasGroup from its current alpha to 0 in 0.3 seconds. iTween then
    /// calls BacktoPlayerProfileScreen on this GameObject by name, so renaming that method breaks
    /// the transition.
    /// </summary>
    void GameScreenFadeout()
    {
        iTween.ValueTo(GameScreenObj,
        iTween.Hash(
            "from", GameScreenObj.GetComponent<CanvasGroup>().alpha,
            "to", 0,
            "time", 0.3f,
            "onupdate", (Action<System.Object>)((newVal) =>
            {
                GameScreenObj.GetComponent<CanvasGroup>().alpha = (float)newVal;
            }),
            "oncomplete", "BacktoPlayerProfileScreen",
            "oncompletetarget", this.gameObject
        ));
    }
    /// <summary>
    /// Fade-completion target; shows the profile screen and hides the game screen.
    /// </summary>
    public void BacktoPlayerProfileScreen()
    {
        PlayerprofileStatus(true);
    }

    /// <summary>
    /// Shows the signup screen, hides the game screen and sets the player's status on StatusServer
    /// to ONLINE.
    /// </summary>
    void BacktoSignupScreen()
    {
        SignupStatus(true);
        GameScreenStatus(false);
        StatusServer.instance.SetStatus(GameManager.Instance.pinfo.UserID, (int)StatusServer.STATUS.ONLINE);
    }

    /// <summary>
    /// With true, only the alpha is restored; interactable, raycasts and active state are left as
    /// they are. With false, the screen stops taking input and is deactivated.
    /// </summary>
    void GameScreenStatus(bool set)
    {
        if (set)
        {
            GameScreenObj.GetComponent<CanvasGroup>().alpha = 1;
        }
        else
        {
            GameScreenObj.GetComponent<CanvasGroup>().interactable = set;
            GameScreenObj.GetComponent<CanvasGroup>().blocksRaycasts = set;
            GameScreenObj.SetActive(set);
        }

    }

    /// <summary>
    /// With true, the profile is made visible and its manager is enabled. Either way, the profile's
    /// input flags follow set, and the game screen is always hidden.
    /// </summary>
    void PlayerprofileStatus(bool set)
    {
        if (set)
        {
            playerprofileObj.GetComponent<CanvasGroup>().alpha = 1;
            playerprofileObj.GetComponent<PlayerProfileScreenManager>().enabled = set;
        }
        playerprofileObj.GetComponent<CanvasGroup>().interactable = set;
        playerprofileObj.GetComponent<CanvasGroup>().blocksRaycasts = set;
        // Hides the game screen whatever set is.
        GameScreenStatus(false);
    }

    /// <summary>
    /// With false, the signup screen only stops taking input; its alpha is left as it is.
    /// </summary>
    void SignupStatus(bool set)
    {
        if (set)
        {
            SignupObj.GetComponent<CanvasGroup>().alpha = 1;
        }
        SignupObj.GetComponent<CanvasGroup>().interactable = set;
        SignupObj.GetComponent<CanvasGroup>().blocksRaycasts = set;
    }
    #endregion


    public void LogoutPopup()
    {
        GenericPopup.Instance.PopupMessage("MESSAGE", "ARE YOU SURE WANT TO LEAVE THIS GAME?", "OKAY", "CANCEL", Logoutokaybtn, LogoutCancelbtn);
    }

    /// <summary>
    /// Order: background music restarts, the room is left, the screen fades out, and the dice timer
    /// stops.
    /// </summary>
    public void Logoutokaybtn()
    {
        SoundManager.instance.StartBGSound();
        ConnectionManager.I.OpLeaveRoom();
        GameScreenFadeout();
        Dice.Instance.StopDiceTimer();

    }

    void LogoutCancelbtn()
    {

    }

    /// <summary>
    /// Pressing the dice while zoomed in only zooms out and does not roll. A later press rolls.
    /// </summary>
    public void DiceBtn()
    {
        if (zoomobj.zoomstate == Zoom.ZoomState.ZoomIn)
        {
            zoomobj.On_DoubleTap(null);
        }
        else
        {
            // An early return here also leaves the tutorial pointer running until a roll goes
            // through.
            if (PlayerCounterMovement.instance.isMoving) //Prevent DiceRoll while Counter is Moving
            {
                return;
            }
            diceScript.RollTheDice();
            diceScript.StopDiceTimer();
        }

        if (IstutorialPlay)
        {
            DicePointerAnimStop();
            // Only the key's presence matters; OnEnable checks HasKey and never reads the value 0.
            PlayerPrefs.SetInt("GameScreenTutorial", 0);
        }
    }


    public void ForexExchnageRateBtn()
    {
        GameManager.Instance.ForexRateExchange();

    }

    public void TransactionBtn()
    {
        this.GetComponent<TransactiondataGamePlay>().FillTransactionPopupfill();
    }


    #region RateUpdate
    /// <summary>
    /// A negative rate draws red, counter-clockwise, using its magnitude; zero or a positive rate
    /// draws green and clockwise. For example, -3 shows as a red 3% arc.
    /// </summary>
    void SetIntrest(float val)
    {
        Debug.Log("lav => " + val);
        if (val < 0)
        {
            IntrestImg.fillClockwise = false;
            IntrestImg.color = new Color(255f / 255f, 0f, 0f);
            val = Mathf.Abs(val);
        }
        else
        {
            IntrestImg.fillClockwise = true;
            // The divisions are float divisions, so the green is about (0, 0.65, 0.31).
            IntrestImg.color = new Color(0f / 255f, 166 / 255f, 80f / 255f);
        }
        AnimationofRateFilling(IntrestImg, IntrestTxt, val);
    }

    /// <summary>
    /// Same sign handling as SetIntrest, applied to the inflation gauge.
    /// </summary>
    void SetInflaction(float val)
    {

        if (val < 0)
        {
            InFlactionImg.fillClockwise = false;
            InFlactionImg.color = new Color(255f / 255f, 0f, 0f);
            val = Mathf.Abs(val);
        }
        else
        {
            InFlactionImg.fillClockwise = true;
            InFlactionImg.color = new Color(0f / 255f, 166 / 255f, 80f / 255f);
        }
        AnimationofRateFilling(InFlactionImg, InflactionTxt, val);
    }

    /// <summary>
    /// Subscribed to OnGBOTChanged, and OnDisable passes a float zero. The amount is scaled twice:
    /// by 1e-6 for the label, then by a further 0.01 for the fill. 25,000,000 gives a label value
    /// of 25 and a fill of 0.25.
    /// </summary>
    void SetGlobalBot(double amount)
    {
        float val = 0f, amountval = 0f;
        Debug.Log("last Gfill 1 =>" + amount);
        amount *= 0.000001;
        amountval = (float)amount;
        amount *= 0.01;
        val = (float)amount;
        Debug.Log("last Gfill=>" + val);
        AnimationofGlobalBotFill(amountval, val);

    }

    /// <summary>
    /// The fill tweens from its current amount, but the label always counts up from 0 and shows
    /// "M$" followed by the raw float.
    /// </summary>
    void AnimationofGlobalBotFill(float amountval, float val)
    {
        //Fill
        iTween.ValueTo(GlobalbotImg.gameObject,
            iTween.Hash("from", GlobalbotImg.fillAmount,
            "to", val,
            "time", 1f,
          "onupdate", (Action<System.Object>)((newVal) =>
          {
              GlobalbotImg.fillAmount = (float)newVal;
          }),
          "oncomplete", "Done",
          "oncompletetarget", this.gameObject
          ));
        //Text
        iTween.ValueTo(GlobalbotTxt.gameObject,
            iTween.Hash("from", 0,
            "to", amountval,
            "time", 1f,
          "onupdate", (Action<System.Object>)((newVal) =>
          {
              GlobalbotTxt.text = "M$" + (float)newVal;
          }),
          "oncomplete", "Done",
          "oncompletetarget", this.gameObject
          ));
    }

    void AnimationofRateFilling(Image ImgObj, Text Textobj, float val)
    {
        // Rates arrive as percentages; 4.5 becomes a fill of 0.045.
        val = val / 100f;

        iTween.ValueTo(ImgObj.gameObject,
            iTween.Hash("from", ImgObj.fillAmount,
            "to", val,
            "time", 1f,
          "onupdate", (Action<System.Object>)((newVal) =>
          {
              ImgObj.fillAmount = (float)newVal;
          }),
          "oncomplete", "Done",
          "oncompletetarget", this.gameObject
          ));

        // The previous value is read back from the label by dropping its last character, the "%",
        // and scaling by 0.01. "3.5%" gives 0.035. A label of one character or none counts as 0.
        string lastText = Textobj.text;
        float lastVal = 0;
        float currentVal = val;
        if (lastText.Length > 1)
        {
            lastText = lastText.Substring(0, lastText.Length - 1);
            lastVal = float.Parse(lastText) * 0.01f;
            Debug.Log("last val==>" + lastVal);

        }

        // If the label already shows the new rate, the text tween is skipped; the fill tween above
        // still runs.
        if (lastVal == currentVal)
        {
            return;
        }

        iTween.ValueTo(Textobj.gameObject,
            iTween.Hash("from", lastVal,
            "to", currentVal,
            "time", 1f,
          "onupdate", (Action<System.Object>)((newVal) =>
          {
              // Shows newVal as a percentage. Strings longer than five characters are cut to four,
              // so 3.14159 shows as "3.14%", while "12.5" stays whole.
              Textobj.text = ((((float)newVal) * 100f).ToString().Length > 5 ? (((float)newVal) * 100f).ToString().Substring(0, 4) : (((float)newVal) * 100f).ToString()) + "%";
          }),
          "oncomplete", "Done",
          "oncompletetarget", this.gameObject
          ));

    }

    /// <summary>
    /// Stops any tween on the Image first, so a restarted turn does not run two timers at once. On
    /// completion the Image is passed to TurnTimerAnimComplete.
    /// </summary>
    void AnimationofTimer(Image ImgObj, float timer)
    {
        iTween.Stop(ImgObj.gameObject);
        iTween.ValueTo(ImgObj.gameObject,
            iTween.Hash("from", 0,
            "to", 1,
            "time", timer,
          "onupdate", (Action<System.Object>)((newVal) =>
          {
              ImgObj.fillAmount = (float)newVal;
          }),
          "oncomplete", "TurnTimerAnimComplete",
          "oncompletetarget", this.gameObject,
          "oncompleteparams", ImgObj
          ));
    }

    /// <summary>
    /// Same as the overload above, but the fill starts from startValue instead of 0.
    /// </summary>
    void AnimationofTimer(Image ImgObj, float startValue, float timer)
    {
        iTween.Stop(ImgObj.gameObject);
        iTween.ValueTo(ImgObj.gameObject,
            iTween.Hash("from", startValue,
            "to", 1,
            "time", timer,
          "onupdate", (Action<System.Object>)((newVal) =>
          {
              ImgObj.fillAmount = (float)newVal;
          }),
          "oncomplete", "TurnTimerAnimComplete",
          "oncompletetarget", this.gameObject,
          "oncompleteparams", ImgObj
          ));
    }

    /// <summary>
    /// Pops the slot from scale 0.375 to 0.75 with a bounce over 0.4 seconds; z is kept.
    /// </summary>
    void AnimationofPlayerTrun(GameObject playerobj)
    {
        iTween.ValueTo(playerobj,
        iTween.Hash("from", 0.375f,
        "to", 0.75f,
        "time", 0.4f,
        "easetype", iTween.EaseType.easeOutBounce,
          "onupdate", (Action<System.Object>)((newVal) =>
          {
              playerobj.transform.localScale = new Vector3((float)newVal, (float)newVal, playerobj.transform.localScale.z);
          }),
          "oncomplete", "TimerComplete",
          "oncompletetarget", this.gameObject
          ));
    }
    #endregion

    /// <summary>
    /// Runs when a turn timer fills. It empties the Image and, only if it is this client's turn,
    /// destroys the current card.
    /// </summary>
    void TurnTimerAnimComplete(System.Object pobj)
    {
        Image imgObj = (Image)pobj;
        imgObj.fillAmount = 0;
        Debug.Log("Turn Change" + imgObj.name);
        if (ConnectionManager.I.isMyTurn)
        {
            CardIntance.Instance.DestroyCard();
        }

    }

    #region CardFILL
    /// <summary>
    /// Re-reads pinfo from GameManager, then labels the board from the export or import list
    /// according to the trade direction.
    /// </summary>
    public void CardFill()
    {
        pinfo = GameManager.Instance.pinfo;
        Debug.Log("cardFill");
        if (pinfo.tradedirection == PlayerInfo.TradeDirection.EXPORT)
        {
            Debug.Log("cardFill export" + pinfo.ExportProduct.Count);
            FillBoardListBoard(pinfo.ExportProduct);
        }
        else
        {
            Debug.Log("cardFill export" + pinfo.ImportProduct.Count);
            FillBoardListBoard(pinfo.ImportProduct);
        }
    }

    /// <summary>
    /// Writes product names into fixed children of MyCard. The list needs at least 18 entries
    /// (indices 0 to 17) and MyCard at least 75 children. Several entries fill more than one child,
    /// and children 0, 19 to 39, 44, 50, 64 and 70 are left untouched.
    /// </summary>
    void FillBoardListBoard(List<ProductManager.Product> BuyingCardIndex)
    {

        Debug.Log("cardFillind + " + BuyingCardIndex.Count);
        MyCard.GetChild(1).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[10].index];
        MyCard.GetChild(2).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[3].index];
        MyCard.GetChild(3).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[0].index];
        MyCard.GetChild(4).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[11].index];
        MyCard.GetChild(5).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[12].index];
        MyCard.GetChild(6).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[4].index];
        MyCard.GetChild(7).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[5].index];
        MyCard.GetChild(8).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[1].index];
        MyCard.GetChild(9).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[13].index];
        MyCard.GetChild(10).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[14].index];
        MyCard.GetChild(11).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[6].index];
        MyCard.GetChild(12).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[7].index];
        MyCard.GetChild(13).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[2].index];
        MyCard.GetChild(14).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[15].index];
        MyCard.GetChild(15).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[16].index];
        MyCard.GetChild(16).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[8].index];
        MyCard.GetChild(17).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[9].index];
        MyCard.GetChild(18).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[17].index];
        // The second block relabels children 40 to 74 from the same list, with its own order of
        // indices.
        MyCard.GetChild(40).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[15].index];
        MyCard.GetChild(41).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[1].index];
        MyCard.GetChild(42).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[0].index];
        MyCard.GetChild(43).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[8].index];
        MyCard.GetChild(45).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[11].index];
        MyCard.GetChild(46).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[16].index];
        MyCard.GetChild(47).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[6].index];
        MyCard.GetChild(48).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[10].index];
        MyCard.GetChild(49).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[3].index];
        MyCard.GetChild(51).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[9].index];
        MyCard.GetChild(52).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[2].index];
        MyCard.GetChild(53).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[4].index];
        MyCard.GetChild(54).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[17].index];
        MyCard.GetChild(55).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[1].index];
        MyCard.GetChild(56).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[5].index];
        MyCard.GetChild(57).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[0].index];
        MyCard.GetChild(58).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[3].index];
        MyCard.GetChild(59).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[8].index];
        MyCard.GetChild(60).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[13].index];
        MyCard.GetChild(61).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[2].index];
        MyCard.GetChild(62).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[7].index];
        MyCard.GetChild(63).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[5].index];
        MyCard.GetChild(65).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[6].index];
        MyCard.GetChild(66).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[12].index];
        MyCard.GetChild(67).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[0].index];
        MyCard.GetChild(68).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[4].index];
        MyCard.GetChild(69).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[1].index];
        MyCard.GetChild(71).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[9].index];
        MyCard.GetChild(72).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[2].index];
        MyCard.GetChild(73).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[7].index];
        MyCard.GetChild(74).GetComponent<Text>().text = ProductManager.ProductNameList[BuyingCardIndex[14].index];


    }
    #endregion
    /// <summary>
    /// Opens the trade-direction popup with the current forex rate, both flags, and the toggle and
    /// prompt text for the current direction.
    /// </summary>
    public void TurnChangepopupOpen()
    {
        TurnchangepopupObj.SetActive(true);

        string foreignCurrencyCode = CountryAndCurrency.countrycurrency[pinfo.ForeignCurrencyCode].CurrecnyCode;
        // Two decimals followed by " /": a rate of 1.2345 becomes "1.23 /".
        ForexRateTextTurnChnagePopup.text = string.Format("{0:F2} /", pinfo.forexRateLocal);
        // The width is 23 units per character, so "1.23 /" (6 characters) gets 138.
        ForexRateTextTurnChnagePopup.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ForexRateTextTurnChnagePopup.text.Length * 23);
        // The foreign flag comes from the currency code and the local flag from the country name,
        // both looked up in countrycurrency by the player's codes.
        ForeignFlag.sprite = GameManager.GetCurrencyIcon(CountryAndCurrency.countrycurrency[pinfo.ForeignCurrencyCode].CurrecnyCode);
        Debug.Log(CountryAndCurrency.countrycurrency[pinfo.LocalCurrencyCode].CurrecnyCode);
        LocalFlag.sprite = GameManager.GetCountryIcon(CountryAndCurrency.countrycurrency[pinfo.LocalCurrencyCode].CountryName);
        // The enum name is passed as the toggle name, so the toggles must be named exactly
        // "EXPORT" and "IMPORT".
        SetToggle(GameManager.Instance.pinfo.tradedirection.ToString());
        if (GameManager.Instance.pinfo.tradedirection == PlayerInfo.TradeDirection.EXPORT)
        {
            TurnchangepopupObj.transform.GetChild(0).GetChild(3).GetComponent<Text>().text = "CONTINUE IN EXPORT DIRECTION OF TRADE OR CHOOSE ANOTHER";
        }
        else
        {
            TurnchangepopupObj.transform.GetChild(0).GetChild(3).GetComponent<Text>().text = "CONTINUE IN IMPORT DIRECTION OF TRADE OR CHOOSE ANOTHER";
        }
    }

    /// <summary>
    /// Applies the toggle that is on: "EXPORT" sets export, and any other toggle name sets import,
    /// then the board is relabelled from the pinfo field's matching list. If no toggle is on, the
    /// direction is left as it was but is still sent.
    /// </summary>
    public void TurnChangepopupClose()
    {
        foreach (Toggle t in group.GetComponentsInChildren<Toggle>())
        {
            if (t.isOn)
            {

                if (t.name == "EXPORT")
                {
                    GameManager.Instance.pinfo.tradedirection = PlayerInfo.TradeDirection.EXPORT;

                    FillBoardListBoard(pinfo.ExportProduct);
                }
                else
                {
                    GameManager.Instance.pinfo.tradedirection = PlayerInfo.TradeDirection.IMPORT;

                    FillBoardListBoard(pinfo.ImportProduct);
                }

            }
        }
        // The direction is sent to the server, the amount is refreshed, the popup is hidden, and
        // an ad is shown, in that order.
        ConnectionManager.I.UpdateTradeDirection(GameManager.Instance.pinfo.tradedirection);
        playerAmountTxt.text = GameManager.Instance.PlayerAmountFill(true);
        TurnchangepopupObj.SetActive(false);
        CardAds.instance.ShowAdFor("Start Box");
        Debug.Log("Direction changed==>");
    }

    /// <summary>
    /// allowSwitchOff is turned on for a moment so every toggle can be cleared before the named one
    /// is set, then turned back off. If no name matches, all toggles stay off.
    /// </summary>
    void SetToggle(string toggleName)
    {
        group.allowSwitchOff = true;
        foreach (Toggle t in group.GetComponentsInChildren<Toggle>())
        {
            t.isOn = false;
            if (t.name == toggleName)
            {
                t.isOn = true;
            }
        }
        group.allowSwitchOff = false;
    }

    /// <summary>
    /// Flips the panel's target: true tweens linearly to y -201, false tweens with a bounce to y
    /// 57.
    /// </summary>
    public void SettingBtn()
    {
        SettingOpen = !SettingOpen;
        SettingMenuAnim(SettingOpen);
    }

    /// <summary>
    /// Moves only the panel's anchored y, from its current position over 0.4 seconds; x is kept.
    /// </summary>
    void SettingMenuAnim(bool status)
    {
        iTween.ValueTo(SettingpopupObj,
        iTween.Hash(
            "from", SettingpopupObj.GetComponent<RectTransform>().anchoredPosition.y,
            "to", status ? -201f : 57f, "time", 0.4f,
            "easetype", status ? iTween.EaseType.linear : iTween.EaseType.easeOutBounce,
            "onupdate", (Action<System.Object>)((newVal) =>
            {
                SettingpopupObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(SettingpopupObj.GetComponent<RectTransform>().anchoredPosition.x, (float)newVal);
            }),
            "oncomplete", "SettingComplete",
            "oncompletetarget", this.gameObject
        ));
    }


    /// <summary>
    /// Puts the panel at y 603 without animation; OnEnable calls this.
    /// </summary>
    public void SettingPopupReset()
    {
        SettingpopupObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(SettingpopupObj.GetComponent<RectTransform>().anchoredPosition.x, 603);
    }


    public void StatusTextUpdate(string statusdata)
    {
        Statustxt.text = statusdata;
    }

    /// <summary>
    /// An "on" toggle means muted: on sets music volume to 0, off sets it to 1.
    /// </summary>
    public void MusicToggleSet(Toggle t)
    {
        bool switchIsOn = t.isOn;
        if (switchIsOn)
        {
            SoundManager.instance.MusicVolume(0f);

        }
        else
        {
            SoundManager.instance.MusicVolume(1f);
        }
    }

    /// <summary>
    /// Same rule as the music toggle, applied to sound effects.
    /// </summary>
    public void SfxToggleSet(Toggle t)
    {
        bool switchIsOn = t.isOn;
        if (switchIsOn)
        {
            SoundManager.instance.SFXVolume(0f);

        }
        else
        {
            SoundManager.instance.SFXVolume(1f);
        }
    }

    /// <summary>
    /// Syncs the toggle from the stored volume: exactly 0 turns it on, and any other volume turns
    /// it off.
    /// </summary>
    void GetSfx()
    {
        if (SoundManager.instance.GetSfxVolume() == 0)
        {
            Sfxtoggle.isOn = true;
        }
        else
        {
            Sfxtoggle.isOn = false;
        }
    }

    void GetMusic()
    {
        if (SoundManager.instance.GetMusicVolume() == 0)
        {
            Musictoggle.isOn = true;
        }
        else
        {
            Musictoggle.isOn = false;
        }
    }


    //Bank
    public void BankBtn()
    {
        // Opens the bank with nothing moved: the whole gameAmount is in current, 0 is in reserve,
        // and the interest rate is shown.
        BankSlider.value = 0;    
        Currentaccounttxt.text = GameManager.Instance.GetAmountString(GameManager.Instance.pinfo.gameAmount,false);
        Reserveaccounttxt.text = GameManager.Instance.GetAmountString(0,false);
        interestRateText.text = GameManager.Instance.interestRate.ToString() + " %";
    }



    /// <summary>
    /// Preview only; nothing is stored until BankCancel.
    /// </summary>
    public void SelectBankAmount(Slider Aslider)
    {
        Debug.Log("Amount==>" + Aslider.value / 5f);
        // The slider value divided by 5 is the share moved. With gameAmount 1,000,000 and slider
        // 2, 400,000 moves and current shows 600,000.
        double val = GameManager.Instance.pinfo.gameAmount * Aslider.value / 5;
        Currentaccounttxt.text = GameManager.Instance.GetAmountString((GameManager.Instance.pinfo.gameAmount - val), false);

        // Reserve includes interest: at a 5% rate, 400,000 shows as 420,000.
        val = val * (1+GameManager.Instance.interestRate/100f);
        Reserveaccounttxt.text = GameManager.Instance.GetAmountString(val,false);
    }

    /// <summary>
    /// Commits the transfer shown by SelectBankAmount: the share leaves gameAmount, and the amount
    /// with interest is added to Currentnetworth.
    /// </summary>
    public void BankCancel()
    {
        double val = GameManager.Instance.pinfo.gameAmount * BankSlider.value / 5;
        double lastcurrentnetworth = GameManager.Instance.pinfo.Currentnetworth;
        GameManager.Instance.pinfo.gameAmount -= val;
        val = val * (1 + GameManager.Instance.interestRate / 100f);
        GameManager.Instance.pinfo.Currentnetworth += val;

        // Milestone levels are bands of 5,000 in net worth. Going from 9,800 to 10,300 moves from
        // level 1 to 2.
        int level1 = Mathf.FloorToInt((float)(lastcurrentnetworth / 5000));
        int level2 = Mathf.FloorToInt((float)(GameManager.Instance.pinfo.Currentnetworth / 5000));

        // The level is saved before the change so that at most one popup appears: a skill-level
        // popup when the level changes, otherwise a milestone popup.
        PlayerInfo.SkillLevel lastSkillLevel = GameManager.Instance.pinfo.skilllevel;

        // At most one of these branches runs, only when the level changes, and it opens the share
        // popup. The bounds are 10,000,000 and above for MOGUL, above 5,000,000 for ENTERPRENEUR,
        // and 5,000,000 or less for APPRENTICE.
        if (GameManager.Instance.pinfo.Currentnetworth >= 10000000 && lastSkillLevel != PlayerInfo.SkillLevel.MOGUL)
        {
            GameManager.Instance.pinfo.skilllevel = PlayerInfo.SkillLevel.MOGUL;
            string message = string.Format("CONGRATULATIONS!! {0} THE MOGUL, NETWORTH ${1:F2} IN RESERVE.", GameManager.Instance.pinfo.Username, GameManager.Instance.pinfo.Currentnetworth);
            SocialShareManager.Instance.SetMessage(message);
            SocialShareManager.Instance.SocialSharePopupOpen();

            SocialShareManager.Instance.shareOnFB = new SocialShareManager.ShareOnFB(delegate
            {
                FBMananger.instance.ShareText(message);
            });
        }
        else if (GameManager.Instance.pinfo.Currentnetworth < 10000000 && GameManager.Instance.pinfo.Currentnetworth > 5000000 && lastSkillLevel != PlayerInfo.SkillLevel.ENTERPRENEUR)
        {
            GameManager.Instance.pinfo.skilllevel = PlayerInfo.SkillLevel.ENTERPRENEUR;
            string message = string.Format("CONGRATULATIONS!! {0} THE ENTREPRENEUR, NETWORTH ${1:F2} IN RESERVE.", GameManager.Instance.pinfo.Username, GameManager.Instance.pinfo.Currentnetworth);
            SocialShareManager.Instance.SetMessage(message);
            SocialShareManager.Instance.SocialSharePopupOpen();

            SocialShareManager.Instance.shareOnFB = new SocialShareManager.ShareOnFB(delegate
            {
                FBMananger.instance.ShareText(message);
            });
        }
        else if (GameManager.Instance.pinfo.Currentnetworth <= 5000000 && lastSkillLevel != PlayerInfo.SkillLevel.APPRENTICE)
        {
            GameManager.Instance.pinfo.skilllevel = PlayerInfo.SkillLevel.APPRENTICE;
            string message = string.Format("CONGRATULATIONS!! {0} THE APPRENTICE, NETWORTH ${1:F2} IN RESERVE.", GameManager.Instance.pinfo.Username, GameManager.Instance.pinfo.Currentnetworth);
            SocialShareManager.Instance.SetMessage(message);
            SocialShareManager.Instance.SocialSharePopupOpen();

            SocialShareManager.Instance.shareOnFB = new SocialShareManager.ShareOnFB(delegate
            {
                FBMananger.instance.ShareText(message);
            });
        }

        // With the slider at 0, nothing moves, but a skill branch above can still fire if the
        // stored level does not match the net-worth band.
        if (lastSkillLevel == GameManager.Instance.pinfo.skilllevel)
        {
            // A move past 200,000 takes priority. Otherwise, any rise of one or more 5,000 bands
            // opens the milestone popup. Going from 190,000 to 210,000 hits the first case.
            if (lastcurrentnetworth < 200000 && (lastcurrentnetworth + val) > 200000)
            {
                string message = string.Format("AWESOME {0}, ${1:F2} IN RESERVE", GameManager.Instance.pinfo.Username, GameManager.Instance.pinfo.Currentnetworth);
                SocialShareManager.Instance.SetMessage(message);
                SocialShareManager.Instance.SocialSharePopupOpen();

                SocialShareManager.Instance.shareOnFB = new SocialShareManager.ShareOnFB(delegate
                {
                    FBMananger.instance.ShareText(message);
                });
            }
            else if ((level2 - level1) >= 1)
            {
                string message = string.Format("AWESOME {0}, ${1:F2} IN RESERVE", GameManager.Instance.pinfo.Username, GameManager.Instance.pinfo.Currentnetworth);
                SocialShareManager.Instance.SetMessage(message);
                SocialShareManager.Instance.SocialSharePopupOpen();

                SocialShareManager.Instance.shareOnFB = new SocialShareManager.ShareOnFB(delegate
                {
                    FBMananger.instance.ShareText(message);
                });

            }
        }
        // After any popup, the amount is refreshed, the player info is saved, and the skill update
        // is sent.
        playerAmountTxt.text = GameManager.Instance.PlayerAmountFill(false);
        GameManager.Instance.UpdatePlayerInfo();
        ConnectionManager.I.SendSkillUpdate();
    }


    /// <summary>
    /// Starts the pointer's arrow animation only while the tutorial is active.
    /// </summary>
    void DicePointerAnim()
    {
        if (IstutorialPlay)
        {
            DicePointer.GetComponent<TutorialAnim>().ArrowAnim(0f);
        }
    }

    void DicePointerAnimStop()
    {
        DicePointer.GetComponent<TutorialAnim>().StopAnim();
    }

    void Update()
    {
        // While the popup is open, the rate text is rewritten every frame so it follows changes to
        // forexRateLocal; the width set on opening is kept.
        if (TurnchangepopupObj.activeSelf)
        {
            ForexRateTextTurnChnagePopup.text = string.Format("{0:F2} /", pinfo.forexRateLocal);
        }
    }
}
