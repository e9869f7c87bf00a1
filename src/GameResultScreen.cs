/*
 * Shows the end-of-game results and handles saving the local player's winnings. While the
 * component is enabled, the connection manager's game-over event calls FillPlayerDetails. That
 * method opens the panel, clears old rows and walks the results dictionary in its enumeration
 * order. The first entry fills the fixed first-place widgets, and each later entry creates a row
 * prefab under ResultContent that is tracked in toDestroy. For the local player it updates the
 * best score and, after a delay, offers to add the amount to net worth. It then clears the
 * other-player map and leaves the room.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class GameResultScreen : MonoBehaviour
{
    public Image Firstplayerimg;

    public Sprite Silverimg;

    public Text Firstplayernametxt;

    public Text Firstplayerskilltxt;

    public Text Firstplayeramount1;

    public Text Firstplayeramount2;

    public GameObject GameResultScreenobj;

    public GameObject ResultContent;

    public GameObject Gamewinnerinfo;

    public GameObject SaveToReservePopup;
    public Text SaveToReserveText;
    /// <summary>
    /// Set when the popup appears so the button handler can save the same amount later.
    /// </summary>
    public double saveToReserveAmount;

    /// <summary>
    /// Singleton set in Awake; a second copy destroys its own GameObject.
    /// </summary>
    public static GameResultScreen Instance;

    public GameObject FbPointer;

    public bool IstutorialPlay = false;

    /// <summary>
    /// Index of the result being shown: 0 is first place, and each later row is labelled with rank
    /// i + 1.
    /// </summary>
    private int i = 0;

    /// <summary>
    /// Kept by SaveToReserve so DataUpdateEvent can report the saved amount.
    /// </summary>
    private double lastAmount;

    void Awake()
    {
        if (Instance == null) Instance = this;
        else if (Instance != this) Destroy(gameObject);
    }

    void OnEnable()
    {
        // Pairs with OnDisable, so a disabled component holds no subscription and enabling it
        // again does not add a second handler.
        ConnectionManager.I.onGameOver += FillPlayerDetails;
    }

    void OnDisable()
    {
        ConnectionManager.I.onGameOver -= FillPlayerDetails;
    }

    public void GameResultScreenOpen()
    {
        GameResultScreenobj.SetActive(true);
        // The pointer tutorial runs on every open until FbButton writes this key.
        if (!PlayerPrefs.HasKey("GameResultTutorial"))
        {
            IstutorialPlay = true;
            FbPointerAnim();
        }
    }

    public void GameResultScreenClose()
    {
        foreach (GameObject go in toDestroy.ToArray())
        {
            Destroy(go);
        }
        GameResultScreenobj.SetActive(false);
    }

    public void FillPlayerDetails(Dictionary<string, object[]> playerdetails)
    {
        // Restarting at 0 makes the first dictionary entry fill the first-place slot and clears
        // the old row list.
        i = 0;

        GameResultScreenOpen();

        DeletePreviousPlayers();

        Debug.Log("come here fill player: " + playerdetails.Count);

        foreach (var val in GameManager.Instance.otherPlayers)
        {
            Debug.LogWarning("Other players: " + val.Key);
        }

        foreach (KeyValuePair<string, object[]> kvp in playerdetails)
        {
            Debug.LogWarning(kvp.Key);
            // The indexer requires every result key to be present in otherPlayers.
            var player = GameManager.Instance.otherPlayers[kvp.Key];
            // Expected layout is [0] amount as double, [1] skill as boxed int, [2] username, and
            // an optional [3] lost flag; these are unboxing casts, so an int in slot 0 would throw
            // InvalidCastException.
            var val = kvp.Value;

            Debug.LogWarning("amount : " + (double)val[0]);
            Debug.LogWarning("skill : " + (PlayerInfo.SkillLevel)(int)val[1]);
            Debug.LogWarning("Lost? : " + (val.Length == 4 && (bool)val[3]));

            string username = (string)val[2];

            // Three-element entries are shown as not lost.
            if (val.Length == 4)
            {
                DisplayListofPlayer(player, (double)val[0], (PlayerInfo.SkillLevel)(int)val[1],username, (bool)val[3]);
            }
            else
            {
                DisplayListofPlayer(player, (double)val[0], (PlayerInfo.SkillLevel)(int)val[1], username, false);
            }

            // Incremented after the row is built, so the next entry gets the next rank.
            i++;
            if (kvp.Key.Equals(GameManager.Instance.pinfo.UserID))
            {
                double amount = (double)kvp.Value[0];
                // Keeps the larger value: with a best of 3,000,000 and an amount of 2,500,000, the
                // best stays 3,000,000.
                GameManager.Instance.pinfo.BestScore = amount < GameManager.Instance.pinfo.BestScore ? GameManager.Instance.pinfo.BestScore : amount;
                StartCoroutine(OpenSaveToReservePopup(amount));
                GameManager.Instance.UpdatePlayerInfo();
            }
        }

        Debug.Log("OtherPlayers cleared --------------------------------------------");
        // Cleared only after the loop, because the loop reads players from this map.
        GameManager.Instance.otherPlayers.Clear();
        ConnectionManager.I.OpLeaveRoom();

    }

    IEnumerator OpenSaveToReservePopup(double amount) {
        yield return new WaitForSeconds(5.0f);
        // Shows millions to two decimals: an amount of 2,345,678 gives "$2.35 MILLION".
        string message = string.Format("YOU MADE ${0:F2} MILLION\nDO YOU WANT TO SAVE THIS MONEY IN YOUR RESERVE ACCOUNT? YOU CAN WITHDRAW MONEY FROM YOUR SAVINGS FOR YOUR NEXT GAME.", amount / 1000000.0f);
        SaveToReserveText.text = message;
        saveToReserveAmount = amount;
        SaveToReservePopup.SetActive(true);
    }

    public void SaveToReserveButton() {
        SaveToReserve(saveToReserveAmount);
    }

    /// <summary>
    /// Adds the amount and sends the update, then waits for the web service callback to show the
    /// confirmation.
    /// </summary>
    public void SaveToReserve(double amount)
    {
        GameManager.Instance.pinfo.Currentnetworth = GameManager.Instance.pinfo.Currentnetworth + amount;
        GameManager.Instance.UpdatePlayerInfo();
        WebService.instance.onDataUpdated += DataUpdateEvent;
        lastAmount = amount;
    }

    /// <summary>
    /// Sets skill by net worth after a successful update: 10,000,000 or more is MOGUL, above
    /// 5,000,000 is ENTERPRENEUR, and 5,000,000 or less is APPRENTICE. For example, 7,200,000 gives
    /// ENTERPRENEUR.
    /// </summary>
    public void DataUpdateEvent(WebServiceResult wsr) {
        string subMessage = string.Empty;
        PlayerInfo.SkillLevel previousSkillLevel = GameManager.Instance.pinfo.skilllevel;
        if(wsr.success) {
            if (GameManager.Instance.pinfo.Currentnetworth >= 10000000.0) {
                subMessage = string.Format(" Your player status has just changed from {0} to MOGUL.", GameManager.Instance.pinfo.skilllevel.ToString());
                GameManager.Instance.pinfo.skilllevel = PlayerInfo.SkillLevel.MOGUL;
            } else if (GameManager.Instance.pinfo.Currentnetworth > 5000000.0 && GameManager.Instance.pinfo.Currentnetworth < 10000000.0) {
                subMessage = string.Format(" Your player status has just changed from {0} to ENTERPRENEUR.", GameManager.Instance.pinfo.skilllevel.ToString());
                GameManager.Instance.pinfo.skilllevel = PlayerInfo.SkillLevel.ENTERPRENEUR;
            } else if (GameManager.Instance.pinfo.Currentnetworth <= 5000000.0) {
                subMessage = string.Format(" Your player status has just changed from {0} to APPRENTICE.", GameManager.Instance.pinfo.skilllevel.ToString());
                GameManager.Instance.pinfo.skilllevel = PlayerInfo.SkillLevel.APPRENTICE;
            }
        }
        // The status line appears only if the level really changed; after a failed update the
        // level is untouched, so only the saved message shows.
        if(previousSkillLevel == GameManager.Instance.pinfo.skilllevel) {
            subMessage = string.Empty;
        }
        string message = string.Format("${0:F2} MILLION HAS BEEN SAVED INTO YOUR RESERVE ACCOUNT.{1}", lastAmount / 1000000, subMessage.ToUpper());
        GenericPopup.Instance.PopupMessage("SAVED TO RESERVE ACCOUNT", message, null);
        // Unsubscribes, so one save produces one popup.
        WebService.instance.onDataUpdated -= DataUpdateEvent;
        if(subMessage != string.Empty) {
            // Sends a second update only to store the new skill level.
            GameManager.Instance.UpdatePlayerInfo();
        }
    }
	/// <summary>
	/// Rows created for places two onward; GameResultScreenClose destroys them.
	/// </summary>
	public List<GameObject> toDestroy;

    private void DisplayListofPlayer(PlayerInfo pinfo, double score, PlayerInfo.SkillLevel skilllevel, string username, bool lost)
    {
        if (toDestroy == null)
        {
            toDestroy = new List<GameObject>();
        }
        else if (i == 0)
        {
            toDestroy.Clear();
        }

        Debug.Log("Name=>" + username);
        Debug.Log("Score=>" + score);
        Debug.Log("Skill=>" + skilllevel.ToString());

        if (i == 0)
        {
            Firstplayerimg.sprite = GameManager.Instance.AvtartSprite(pinfo.AvtarId);
            Firstplayernametxt.text = username;
            Firstplayerskilltxt.text = skilllevel.ToString();
            Firstplayeramount1.text = "AMOUNT : " + GetScoreString(score);
        }
        else
        {
            GameObject winnerEntry = Instantiate(Gamewinnerinfo) as GameObject;
            toDestroy.Add(winnerEntry);

            GameWinnerInfoReferences winnerInfo = winnerEntry.GetComponent<GameWinnerInfoReferences>();
            Sprite avtarimg = GameManager.Instance.AvtartSprite(pinfo.AvtarId);
            // Third place onward gets Silverimg; second place (i == 1) gets no medal.
            Sprite medalImg = i > 1 ? Silverimg : null;
            string scoreText = GetScoreString(score);

            winnerInfo.fillData(username, scoreText, skilllevel.ToString(), avtarimg, (i + 1).ToString(), medalImg, lost);

            Transform tr = winnerEntry.transform;
            // SetParent keeps world position by default, so z, scale and rotation are reset
            // afterwards to sit flat in the list.
            tr.SetParent(ResultContent.transform);
            tr.localPosition = new Vector3(tr.localPosition.x, tr.localPosition.y, 0);
            tr.localScale = Vector3.one;
            tr.localRotation = Quaternion.identity;
        }

    }

    public string GetScoreString(double amount)
    {
        // Converts from USD with the table rate for the player's currency, then formats whole
        // numbers with separators: 1,234,567.8 at rate 1 gives "1,234,568" plus the currency code.
        amount = amount * CountryAndCurrency.countrycurrency[GameManager.Instance.pinfo.ForeignCurrencyCode].usdToLocal;

        return amount.ToString("#,##0") + " " + CountryAndCurrency.countrycurrency[GameManager.Instance.pinfo.ForeignCurrencyCode].CurrecnyCode;
    }


    public void DeletePreviousPlayers()
    {
        // The result includes ResultContent itself, hence the skip; the objects are removed at the
        // end of the frame.
        Transform[] childern = ResultContent.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < childern.Length; i++)
        {
            if (ResultContent.transform == childern[i])
                continue;

            Destroy(childern[i].gameObject);
        }
    }

    public string GetAmountString(double amount)
    {
        // Uses the player's own stored rate rather than the country table.
        amount = amount * GameManager.Instance.pinfo.forexRateForeign;

        Debug.Log("price Import==>" + amount);

        return amount.ToString("#,##0") + " " + CountryAndCurrency.countrycurrency[GameManager.Instance.pinfo.ForeignCurrencyCode].CurrecnyCode;
    }

    public void FbButton()
    {
        SoundManager.instance.ButtonSound();
        if (IstutorialPlay)
        {
            // Any stored value makes HasKey true, so the pointer does not start on later opens.
            PlayerPrefs.SetInt("GameResultTutorial", 0);
            FbPointerAnimStop();
        }
        FBMananger.instance.ShareEndGame();
    }

    public void HomeButton()
    {

        Debug.Log("OtherPlayers cleared --------------------------------------------");
        // Leaves the map empty before returning to the profile and marking the player online.
        GameManager.Instance.otherPlayers.Clear();

        SoundManager.instance.ButtonSound();

        GameResultScreenClose();

        GameScreenManager.Instance.BacktoPlayerProfileScreen();

        StatusServer.instance.SetStatus(GameManager.Instance.pinfo.UserID, (int)StatusServer.STATUS.ONLINE);
    }

    //Poniter


    void FbPointerAnim()
    {
        // Animates only during the tutorial run started by GameResultScreenOpen.
        if (IstutorialPlay)
        {
            FbPointer.GetComponent<TutorialAnim>().ArrowAnim(0f);
        }
    }

    void FbPointerAnimStop()
    {
        FbPointer.GetComponent<TutorialAnim>().StopAnim();
    }

}
