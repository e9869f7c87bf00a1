/*
 * Runs the lobby screen where a host invites players into a room and a joiner waits for the game
 * to start. OnEnable picks the create or join layout from GameManager, asks StatusServer for the
 * general and Facebook player lists, and marks the local user as playing. The lists come back
 * through PlayerSelection and are drawn by FillAllPlayerDetails and FillAllFBPlayerDetails, where
 * each row is named after a UserID so that invites, status refreshes and disconnect removal can
 * find it by name. Ready rows are added through the GameManager playerAdded event, and
 * ConnectionManager's game-start callback fades this screen out and hands over to the game screen.
 * The back and disconnect paths fade out too and return to the game selection or profile screen,
 * and an optional first-run tutorial moves arrow pointers over the controls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using ExitGames.Client.Photon;

public class PlayerSelectionScreenManager : MonoBehaviour
{
    public GameObject NextButton;
    public PlayerSelection playerselection;
    public GameObject PlayerInfoObj, ReadyPlayerInfoObj;
    public GameObject AllplayerContent, FacebookPlayerContent, ReadyPlayerContent;
    public GameObject GameSelectionCanvasObj, GameSelectionScreen2Obj, PlayerSelectionCanvasObj, PlayerprofileCanvasObj, CreatePlayerSelectionObj, JoinPlayerSelectionObj;
    public CanvasGroup playerselection_canvasGroup;
    public GameObject GameScreenObj;
    public GameObject FacebookPopupobj;
    /// <summary>
    /// Time.time of the last AI-player request that got through, used to throttle AddAIPlayer to
    /// one request per second; it starts at 0.
    /// </summary>
    float time;
    public GameObject palyerProfileObject;
    /// <summary>
    /// Parent for ready-player rows on the join layout; ReadyPlayerContent plays the same role on
    /// the create layout.
    /// </summary>
    public Transform ReadyToPlay_JoinScreenParent;
    /// <summary>
    /// Time.time of the last accepted list refresh, shared by RefreshPlayerList and
    /// RefreshFBPlayerList so that one throttle covers both buttons; -1 means no refresh yet.
    /// </summary>
    float ClickTime = -1;
    
   

    public GameObject AllPlayerPointer,FbPlayerPointer,AutoSelectPointer,NextBtnPointer;
    public GameObject AllPlayertxt,FbPlayertxt;
    /// <summary>
    /// True while the first-run tutorial is showing; every pointer start and StopAllAnim check it
    /// before doing anything.
    /// </summary>
    public bool IstutorialPlay;
    /// <summary>
    /// Scene objects hidden by GameStartInfo when a game begins.
    /// </summary>
    public GameObject[] objectsToDisable;

    
    void Awake()
    {
        Debug.Log("Adding event");
        // Each handler is attached only when nothing else is attached yet; onGameStarted is
        // assigned rather than added, so it holds a single handler.
        if (GameManager.Instance.playerAdded == null)
        {
            GameManager.Instance.playerAdded += AddPlayer;
        }
        if (ConnectionManager.I.onGameStarted == null)
        {
            ConnectionManager.I.onGameStarted = GameStartInfo;
        }
    }
    void Start()
    {
        // Friend IDs reach GetFBFriendList only after FBMananger.GetFriendList is called, which
        // OnEnable does once the user is logged in to Facebook.
        if (FBMananger.instance.onFriendListReceived == null)
        {
            FBMananger.instance.onFriendListReceived = GetFBFriendList;
        }
    }
    public void GetFBFriendList(List<string> fbfriendIDs)
    {
        // The friend IDs are stored so RefreshFBPlayerList can ask for the same players again
        // without another Facebook request.
        playerselection.FacebookFriends.Clear();
        playerselection.FacebookFriends.AddRange(fbfriendIDs);
        StatusServer.instance.GetFBPlayersData(fbfriendIDs);
    }
    public void OnFBPlayerListReceived(List<Dictionary<string, object>> players)
    {
    }
    void OnEnable()
    {
        // Only the create layout loads invite lists; the join layout only switches canvases and
        // then waits for ready rows from AddPlayer.
        if (GameManager.Instance.gamestatus == GameManager.GameStatus.CreateGame)
        {
            CreateGameScreenStatus(true);
            JoinGameScreenStatus(false);
            // Both lists and their lookup dictionaries are emptied, and the old rows destroyed,
            // before a new request goes out, so that entries from an earlier visit cannot be
            // matched by a new reply.
            playerselection.AllGamePlayers.Clear();
            playerselection.AllGamePlayersDic.Clear();
            playerselection.AllGameFBPlayers.Clear();
            playerselection.AllGameFBPlayersDic.Clear();
            RemovePlayerList(AllplayerContent.transform);
            RemovePlayerList(FacebookPlayerContent.transform);
            StatusServer.instance.GetPlayersData();
            // Subscribed again on every enable; OnDisable removes both handlers, which keeps the
            // count at one for each enable and disable pair.
            StatusServer.instance.onPlayerListReceived += playerselection.AddAllPlayers;
            StatusServer.instance.onFBPlayerListReceived += playerselection.AddAllFBPlayers;
            // Draws a row for every entry already held in ReadyPlayers; AddPlayer clears these
            // rows once the other-players list has exactly one entry.
            ReadyPlayerDetails();
            // Raised by ConnectionManager when the room can start: the Next button appears and,
            // during the tutorial, the pointer moves onto it.
            ConnectionManager.I.onReadyToStart = () =>
            {
                NextButton.SetActive(true);
                StopAllAnim();
                NextbtnPointerAnim();
            };
            // TutorialCode
            if (!PlayerPrefs.HasKey("PlayerSelectionTutorial"))
            {
                IstutorialPlay = true;
                StartCoroutine("PlayerSelectionScreenSet");
            }
        }
        else
        {
            CreateGameScreenStatus(false);
            JoinGameScreenStatus(true);
        }
        // Marks this user PLAYING while the lobby is open. Backbtn sets it back to ONLINE.
        StatusServer.instance.SetStatus(GameManager.Instance.pinfo.UserID, (int)StatusServer.STATUS.PLAYING);
        // These two subscriptions are removed in OnDisable; without that, a hidden screen would
        // still react to disconnects.
        GameManager.Instance.playerStatusChanged += SetPlayerDisconnect;
        ConnectionManager.I.OnDisconnect += LeftGamePopup;
        // Without a Facebook login the friends tab gets a connect prompt and no friend request is
        // made.
        if (!FB.IsLoggedIn)
        {
            FacebookPopupobj.SetActive(true);
        }
        else
        {
            FacebookPopupobj.SetActive(false);
            FBMananger.instance.GetFriendList();
        }
    }
    /// <summary>
    /// Example: an accepted click at Time.time 10.0 sets ClickTime; a click at 11.5 is ignored,
    /// since 1.5 &lt; 2, and one at 12.1 passes.
    /// </summary>
    public void RefreshPlayerList()
    {
        if (ClickTime > 0 && Time.time - ClickTime < 2)
            return;
        // Stops the 5-second status polling from the previous list; FillAllPlayerDetails starts it
        // again when it redraws the list.
        CancelInvoke("RefreshStatus");
        ClickTime = Time.time;
        playerselection.AllGamePlayers.Clear();
        playerselection.AllGamePlayersDic.Clear();
        StatusServer.instance.GetPlayersData();
    }
    /// <summary>
    /// Same two-second throttle as RefreshPlayerList, through the shared ClickTime, so a click on
    /// either button blocks the other for two seconds.
    /// </summary>
    public void RefreshFBPlayerList()
    {
        if (ClickTime > 0 && Time.time - ClickTime < 2)
            return;
        ClickTime = Time.time;
        playerselection.AllGameFBPlayers.Clear();
        playerselection.AllGameFBPlayersDic.Clear();
        StatusServer.instance.GetFBPlayersData(playerselection.FacebookFriends);
    }
    void OnDisable()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.playerStatusChanged -= SetPlayerDisconnect;
        }
        ConnectionManager.I.OnDisconnect -= LeftGamePopup;
        CancelInvoke("RefreshStatus");
        StatusServer.instance.onPlayerListReceived -= playerselection.AddAllPlayers;
        StatusServer.instance.onFBPlayerListReceived -= playerselection.AddAllFBPlayers;
    }
    /// <summary>
    /// Handler for GameManager.playerStatusChanged that removes a player's ready row; rows are
    /// found by name because AddPlayer names each one after its UserID.
    /// </summary>
    void SetPlayerDisconnect(PlayerInfo pinfo)
    { 
        Debug.Log("Deleting player : "+ pinfo.UserID+" status : "+ pinfo.status);
        // Only a DISCONNECTED status removes a row. Other status changes are ignored on this screen.
        if (pinfo.status != PlayerInfo.PlayerConnectionStatus.DISCONNECTED)
        {
            return;
        }
        // Only the container of the current layout is searched, so a row under the other layout's
        // parent stays.
        if (GameManager.Instance.gamestatus == GameManager.GameStatus.CreateGame)
        {
            Transform tr = ReadyPlayerContent.transform.FindChild(pinfo.UserID);
            if (tr != null)
            {
                Destroy(tr.gameObject);
            }
        }
        else if (GameManager.Instance.gamestatus == GameManager.GameStatus.JoinGame)
        {
            Transform tr = ReadyToPlay_JoinScreenParent.transform.FindChild(pinfo.UserID);
            if (tr != null)
            {
                Destroy(tr.gameObject);
            }
        }
        Debug.Log("chk==>" + pinfo.UserID);
        Debug.Log("chk1==>" + GameManager.Instance.pinfo.UserID);
    }
    /// <summary>
    /// Handler for ConnectionManager.onGameStarted. It resets the local player's per-game
    /// collections and counters before the game screen is prepared, then starts the half-second
    /// delay and fade done by GameStart.
    /// </summary>
    void GameStartInfo()
    {
        GameManager.Instance.pinfo.cardsBought.Clear();
        GameManager.Instance.pinfo.cardContainers.Clear();
        GameManager.Instance.pinfo.prospectCards.Clear();
        GameManager.Instance.pinfo.businessCards.Clear();
        GameManager.Instance.pinfo.investmentsBought.Clear();
        GameManager.Instance.pinfo.investmentCount = 0;
        // gameVal is shown as the rounds value; GameScreenNext later picks whether the rounds or
        // the to-win object is visible.
        GameScreenManager.Instance.RoundsText.text = GameManager.Instance.gameVal.ToString();
        PlayerCounterMovement.instance.CreateTokens();
        GameScreenManager.Instance.SetOtherPlayer();
        SoundManager.instance.StopBGSound();
        StartCoroutine(GameStart());
        GameScreenManager.Instance.SettingPopupReset();

        for (int i = 0; i < objectsToDisable.Length; i++)
        {
            objectsToDisable[i].SetActive(false);
        }
        // Removes the stored withdrawal key, if present, at the start of every game.
        if (PlayerPrefs.HasKey("withdrawal"))
            PlayerPrefs.DeleteKey("withdrawal");


    }
    /// <summary>
    /// Asks the server to add playersToAdd AI players, at most one request per second. Example:
    /// with maxPlayers 4, three other players and playersToAdd 2, the check 4 &lt; 5 refuses the
    /// request; with playersToAdd 1 the check 4 &lt; 4 fails and the request is sent.
    /// </summary>
    public void AddAIPlayer(int playersToAdd)
    {
        if (Time.time - time > 1)
        {
            if (GameManager.Instance.maxPlayers < GameManager.Instance.otherPlayers.Count + playersToAdd)
            {
                Debug.Log("can not add more players");
                return;
            }
            Dictionary<byte,object> data = new Dictionary<byte, object>();
            // The count is sent as the only parameter of the custom operation, under byte key 67.
            data.Add((byte)67, playersToAdd);
            ConnectionManager.I.loadBalancingPeer.OpCustom(MakingMoneyOperationCode.AddAIPlayer, data, true);
            // The time is only updated when a request is actually sent, so refused or throttled
            // calls do not push the next allowed time back.
            time = Time.time;
        }
    }
    /// <summary>
    /// Handler for GameManager.playerAdded that adds one ready-player row for p under the container
    /// of the current layout.
    /// </summary>
    public void AddPlayer(PlayerInfo p)
    {
        // With exactly one entry in otherPlayers, rows left over in both ready containers,
        // including those drawn by ReadyPlayerDetails, are destroyed before the new row is added;
        // Destroy is deferred, so they vanish at the end of the frame.
        if (GameManager.Instance.otherPlayers.Count == 1)
        {
            Debug.Log("Deleting players");
            RemovePlayerList(ReadyToPlay_JoinScreenParent);
            RemovePlayerList(ReadyPlayerContent.transform);
        }
        Debug.Log("creating player"+p.UserID);
        GameObject temp = Instantiate(ReadyPlayerInfoObj);
        // The UserID name is what SetPlayerDisconnect searches for.
        temp.name = p.UserID;
        temp.transform.GetChild(0).GetComponent<Image>().sprite = GameManager.Instance.AvtartSprite(p.AvtarId);
        if (GameManager.Instance.gamestatus == GameManager.GameStatus.JoinGame)
        {
            // Setting transform.parent keeps the world transform, so the z position, scale and
            // rotation are reset below to match the layout.
            temp.transform.parent = ReadyToPlay_JoinScreenParent;
        }
        else
        {
            temp.transform.parent = ReadyPlayerContent.transform;
        }
        temp.transform.localPosition = new Vector3(temp.transform.localPosition.x, temp.transform.localPosition.y, 0);
        temp.transform.localScale = Vector3.one;
        temp.transform.localRotation = Quaternion.identity;
    }
  
    /// <summary>
    /// Only the create layout can start the game, and only when otherPlayers has reached
    /// maxPlayers; joiners pressing Next have no effect.
    /// </summary>
    public void Nextbtn()
    {
        if(GameManager.Instance.gamestatus == GameManager.GameStatus.CreateGame)
        { 
            if (GameManager.Instance.otherPlayers.Count < GameManager.Instance.maxPlayers)
            {
                // show message not enough player
                GenericPopup.Instance.PopupMessage("CAN NOT START YET", "NOT ENOUGH PLAYER TO START THE GAME ");
                return;
            }
            ConnectionManager.I.loadBalancingPeer.OpCustom(MakingMoneyOperationCode.StartGame, null, true);
            // Saving the key means OnEnable no longer starts the tutorial on later visits.
            PlayerPrefs.SetInt("PlayerSelectionTutorial", 0);
            IstutorialPlay = false;
            StopAllAnim();
        }
    }

    /// <summary>
    /// Invites online players from the general list in list order until the empty seats are filled.
    /// </summary>
    public void AutoSelectPlayers()
    {
        // The value holds the full maxPlayers. Invites are sent up to the number
        // of empty seats.
        int maxPlayers = GameManager.Instance.maxPlayers;
        if (maxPlayers > GameManager.Instance.otherPlayers.Count)
        {
            // Example: maxPlayers 4 and one other player gives needed 3, so the first three online
            // rows that are still clickable get invites.
            int needed = (GameManager.Instance.maxPlayers - GameManager.Instance.otherPlayers.Count);
            playerselection.AllGamePlayers.ForEach(x =>
            {
                // A disabled button marks a player already invited by PlayerButtonEvent, so a
                // repeat auto-select skips them; every listed player must also be a key in
                // AllGamePlayersDic.
                if (x.playerstatus == PlayerSelection.Players.PlayerStatus.Online && playerselection.AllGamePlayersDic[x.UserID].button.interactable && needed > 0)
                {
                    PlayerButtonEvent(playerselection.AllGamePlayersDic[x.UserID].button.gameObject);
                    needed--;
                }
            });
        }
        StopAllAnim();
    }
    /// <summary>
    /// Waits half a second, then fades the selection canvas to zero over 0.3 s; iTween calls
    /// GameScreenNext on this object by name when the fade ends.
    /// </summary>
    IEnumerator GameStart()
    {
        yield return new WaitForSeconds(0.5f);
        iTween.ValueTo(PlayerSelectionCanvasObj, iTween.Hash("from", PlayerSelectionCanvasObj.GetComponent<CanvasGroup>().alpha, "to", 0, "time", 0.3f, "onupdate", (System.Action<object>)(newVal =>
        {
            PlayerSelectionCanvasObj.GetComponent<CanvasGroup>().alpha = (float)newVal;
        }), "oncomplete", "GameScreenNext", "oncompletetarget", this.gameObject));
    }
    public void ConnectToFBbutton()
    {
        FBMananger.instance.ConnectToFacebookButton();
    }
    /// <summary>
    /// Shows the game screen and turns this lobby off. Disabling this component runs OnDisable,
    /// which removes the event handlers and stops status polling.
    /// </summary>
    void GameScreenNext()
    {
        CardIntance.Instance.reset();
        GameScreenObj.SetActive(true);
        GameScreenObj.GetComponent<CanvasGroup>().interactable = true;
        GameScreenObj.GetComponent<CanvasGroup>().blocksRaycasts = true;
        GameScreenObj.GetComponent<CanvasGroup>().alpha = 1;

        PlayerSelectionCanvasObj.GetComponent<CanvasGroup>().interactable = false;
        PlayerSelectionCanvasObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
        PlayerSelectionCanvasObj.GetComponent<PlayerSelectionScreenManager>().enabled = false;

        // MTM games show the to-win panel and other game types show the rounds panel.
        if (GameManager.Instance.gameType == GameManager.GameType.MTM)
        {
            GameScreenManager.Instance.RoundsObject.SetActive(false);
            GameScreenManager.Instance.ToWinObject.SetActive(true);
        }
        else
        {
            GameScreenManager.Instance.RoundsObject.SetActive(true);
            GameScreenManager.Instance.ToWinObject.SetActive(false);
        }
    }
    /// <summary>
    /// Leaves the lobby: fades back to game selection, drops the known other players and ready
    /// rows, and leaves the Photon room.
    /// </summary>
    public void Backbtn()
    {
        PlayerSelectionScreenFadeOut(false);
        if (GameManager.Instance.otherPlayers != null && GameManager.Instance.otherPlayers.Count > 0)
        {
            Debug.Log("OtherPlayers cleared --------------------------------------------");
            GameManager.Instance.otherPlayers.Clear();
        }
        RemovePlayerList(ReadyToPlay_JoinScreenParent);
        RemovePlayerList(ReadyPlayerContent.transform);
        // ONLINE here undoes the PLAYING set in OnEnable.
        StatusServer.instance.SetStatus(GameManager.Instance.pinfo.UserID, (int)StatusServer.STATUS.ONLINE);
        ConnectionManager.I.OpLeaveRoom();
    }
   
    /// <summary>
    /// Fades the selection canvas group to zero over 0.3 s, then iTween calls
    /// PlayerSelectionScreenNext or PlayerSelectionScreenBack by name, depending on Next.
    /// </summary>
    public void PlayerSelectionScreenFadeOut(bool Next)
    {
        
        iTween.ValueTo(PlayerSelectionCanvasObj, iTween.Hash("from", playerselection_canvasGroup.alpha, "to", 0, "time",0.3f, "onupdate", (System.Action<object>)(newVal =>
        {
            playerselection_canvasGroup.alpha = (float)newVal;
        }), "oncomplete", (Next) ? "PlayerSelectionScreenNext" : "PlayerSelectionScreenBack", "oncompletetarget", this.gameObject));
        
    }
    void PlayerSelectionScreenNext()
    {
    }
    /// <summary>
    /// Shows or hides the whole selection canvas and also enables or disables this component, so
    /// false runs OnDisable and true runs OnEnable.
    /// </summary>
    void PlayerSelectionStatus(bool status)
    {
        if (status)
        {
            playerselection_canvasGroup.alpha = 1;
        }
        else
        {
            playerselection_canvasGroup.alpha = 0;
        }
        playerselection_canvasGroup.blocksRaycasts = status;
        playerselection_canvasGroup.interactable = status;
        playerselection_canvasGroup.GetComponent<PlayerSelectionScreenManager>().enabled = status;
    }
    /// <summary>
    /// Shows or hides the create layout by alpha and blocks its input when hidden; OnEnable always
    /// calls this and JoinGameScreenStatus with opposite values.
    /// </summary>
    void CreateGameScreenStatus(bool status)
    {
        if (status)
        {
            CreatePlayerSelectionObj.GetComponent<CanvasGroup>().alpha = 1;
        }
        else
        {
            CreatePlayerSelectionObj.GetComponent<CanvasGroup>().alpha = 0;
        }
        CreatePlayerSelectionObj.GetComponent<CanvasGroup>().blocksRaycasts = status;
        CreatePlayerSelectionObj.GetComponent<CanvasGroup>().interactable = status;
    }
    void JoinGameScreenStatus(bool status)
    {
        if (status)
        {
            JoinPlayerSelectionObj.GetComponent<CanvasGroup>().alpha = 1;
        }
        else
        {
            JoinPlayerSelectionObj.GetComponent<CanvasGroup>().alpha = 0;
        }
        JoinPlayerSelectionObj.GetComponent<CanvasGroup>().blocksRaycasts = status;
        JoinPlayerSelectionObj.GetComponent<CanvasGroup>().interactable = status;
    }
    /// <summary>
    /// Raycast blocking and interactability follow status, and alpha is set to 1 in both cases.
    /// </summary>
    void GameScreen2Status(bool status)
    {
        GameSelectionScreen2Obj.GetComponent<CanvasGroup>().alpha = 1;
        GameSelectionScreen2Obj.GetComponent<CanvasGroup>().blocksRaycasts = status;
        GameSelectionScreen2Obj.GetComponent<CanvasGroup>().interactable = status;
    }
    void GameSelectionCanvasStatus(bool status)
    {
        GameSelectionCanvasObj.GetComponent<CanvasGroup>().alpha = 1;
        GameSelectionCanvasObj.GetComponent<CanvasGroup>().blocksRaycasts = status;
        GameSelectionCanvasObj.GetComponent<CanvasGroup>().interactable = status;
    }
    /// <summary>
    /// iTween completion target for the back fade: hands input back to both game selection canvases
    /// and shuts down this screen.
    /// </summary>
    void PlayerSelectionScreenBack()
    {
        GameSelectionCanvasStatus(true);
        GameScreen2Status(true);
        PlayerSelectionStatus(false);
    }
    /// <summary>
    /// Used when the connection is lost: the same 0.3 s fade, but it ends in PlayerLeftGame, which
    /// goes to the profile screen.
    /// </summary>
    public void PlayerSelectionScreenLeaveGame()
    {
        iTween.ValueTo(PlayerSelectionCanvasObj, iTween.Hash("from", playerselection_canvasGroup.alpha, "to", 0, "time", 0.3f, "onupdate", (System.Action<object>)(newVal =>
        {
            playerselection_canvasGroup.alpha = (float)newVal;
        }), "oncomplete", "PlayerLeftGame", "oncompletetarget", this.gameObject));
    }
    /// <summary>
    /// Turns on the profile screen's manager and blocks input on both game selection canvases and
    /// on this screen.
    /// </summary>
    void PlayerLeftGame()
    {
        PlayerProfileScreenStatus(true);

        GameSelectionCanvasStatus(false);
        GameScreen2Status(false);
        PlayerSelectionStatus(false);
    }
    void PlayerProfileScreenStatus(bool status)
    {
        PlayerprofileCanvasObj.GetComponent<CanvasGroup>().alpha = 1;
        PlayerprofileCanvasObj.GetComponent<CanvasGroup>().blocksRaycasts = status;
        PlayerprofileCanvasObj.GetComponent<CanvasGroup>().interactable = status;
        PlayerprofileCanvasObj.GetComponent<PlayerProfileScreenManager>().enabled = status;

    }
    /// <summary>
    /// Handler for ConnectionManager.OnDisconnect. Only a timeout or a server-side disconnect
    /// raises a popup, and its OKAY button leads out of the lobby; other status codes are ignored.
    /// </summary>
    void LeftGamePopup(StatusCode status)
    {
        if (status == StatusCode.TimeoutDisconnect)
        {
            GenericPopup.Instance.PopupMessage("MESSAGE", "SOMETHING WENT WRONG PLEASE TRY AGAIN.", "OKAY", () =>PlayerSelectionScreenLeaveGame(), false);
        }
        if (status == StatusCode.DisconnectByServerLogic)
        {
            GenericPopup.Instance.PopupMessage("MESSAGE", "DISCONNECTED BY SERVER", "OKAY", () => PlayerSelectionScreenLeaveGame(), false);
        }
    }
    void FillFaceBookFriendDetails()
    {
        RemovePlayerList(FacebookPlayerContent.transform);
    }
    /// <summary>
    /// Rebuilds the general list rows from AllGamePlayers. The children of PlayerInfoObj are used
    /// by index: 0 status icon, 1 avatar, 2 name, 3 skill level, 4 best score, 5 invite-sent
    /// marker.
    /// </summary>
    public void FillAllPlayerDetails()
    {
        try
        {
            RemovePlayerList(AllplayerContent.transform);

            for (int i = 0; i < playerselection.AllGamePlayers.Count; i++)
            {
                // A status of -1 leaves the default status sprite in place and hides the row at
                // the end of the loop.
                int playerstatus = (int)playerselection.AllGamePlayers[i].playerstatus;
                GameObject Gtemp = Instantiate(PlayerInfoObj) as GameObject;
                // The status image, sent marker and button are stored on the player entry so that
                // RefreshStatus and PlayerButtonEvent can update this row later.
                playerselection.AllGamePlayers[i].statusImage = Gtemp.transform.GetChild(0).GetComponent<Image>();
                if (playerstatus != -1)
                {
                    playerselection.AllGamePlayers[i].statusImage.sprite = GameManager.Instance.PlayerStatusSprite(playerselection.AllGamePlayers[i].playerstatus);
                }
                
                Gtemp.transform.GetChild(1).GetComponent<Image>().sprite = GameManager.Instance.AvtartSprite(playerselection.AllGamePlayers[i].AvtarId);
                Gtemp.transform.GetChild(2).GetComponent<Text>().text = playerselection.AllGamePlayers[i].Username;
                // Naming the row after the UserID lets PlayerButtonEvent find the player's
                // dictionary entry from the clicked object.
                Gtemp.name = playerselection.AllGamePlayers[i].UserID;
                Gtemp.transform.GetChild(3).GetComponent<Text>().text = ((PlayerInfo.SkillLevel)playerselection.AllGamePlayers[i].SkillLevel).ToString();
                Gtemp.transform.GetChild(4).GetComponent<Text>().text = GameManager.Instance.GetAmountString(playerselection.AllGamePlayers[i].BestScore);
                Image sentImage = Gtemp.transform.GetChild(5).GetComponent<Image>();
                playerselection.AllGamePlayers[i].sentImage = sentImage;
                sentImage.color = Color.white;

                Gtemp.transform.parent = AllplayerContent.transform;
                Gtemp.transform.localPosition = new Vector3(Gtemp.transform.localPosition.x, Gtemp.transform.localPosition.y, 0);
                Gtemp.transform.localScale = Vector3.one;
                Gtemp.transform.localRotation = Quaternion.identity;
                Button gbutton = Gtemp.GetComponent<Button>();
                gbutton.onClick.RemoveAllListeners();
                // The lambda captures this iteration's Gtemp, so each button invites its own row.
                gbutton.onClick.AddListener(() =>
                {
                    PlayerButtonEvent(Gtemp);
                });
                playerselection.AllGamePlayers[i].button = gbutton;
                if (playerstatus == -1)
                {
                    Gtemp.SetActive(false);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("Adding player " + e.StackTrace);
        }
        // Status polling starts after the try block, so it runs even if building the rows failed:
        // first after 5 s, then every 5 s until cancelled.
        InvokeRepeating("RefreshStatus", 5, 5);
    }
    
    /// <summary>
    /// Same row layout and rules as FillAllPlayerDetails, built under the Facebook container; it
    /// does not start status polling.
    /// </summary>
    public void FillAllFBPlayerDetails()
    {
        RemovePlayerList(FacebookPlayerContent.transform);
        try
        {
            for (int i = 0; i < playerselection.AllGameFBPlayers.Count; i++)
            {
                int playerstatus = (int)playerselection.AllGameFBPlayers[i].playerstatus;
                GameObject Gtemp = Instantiate(PlayerInfoObj) as GameObject;
                playerselection.AllGameFBPlayers[i].statusImage = Gtemp.transform.GetChild(0).GetComponent<Image>();
                if (playerstatus != -1)
                {
                    playerselection.AllGameFBPlayers[i].statusImage.sprite = GameManager.Instance.PlayerStatusSprite(playerselection.AllGameFBPlayers[i].playerstatus);
                }

                Gtemp.transform.GetChild(1).GetComponent<Image>().sprite = GameManager.Instance.AvtartSprite(playerselection.AllGameFBPlayers[i].AvtarId);
                Gtemp.transform.GetChild(2).GetComponent<Text>().text = playerselection.AllGameFBPlayers[i].Username;
                Gtemp.name = playerselection.AllGameFBPlayers[i].UserID;
                Gtemp.transform.GetChild(3).GetComponent<Text>().text = ((PlayerInfo.SkillLevel)playerselection.AllGameFBPlayers[i].SkillLevel).ToString();
                Gtemp.transform.GetChild(4).GetComponent<Text>().text = GameManager.Instance.GetAmountString(playerselection.AllGameFBPlayers[i].BestScore);
                Image sentImage = Gtemp.transform.GetChild(5).GetComponent<Image>();
                sentImage.color = Color.white;
                playerselection.AllGameFBPlayers[i].sentImage = sentImage;
                Gtemp.transform.parent = FacebookPlayerContent.transform;
                Gtemp.transform.localPosition = new Vector3(Gtemp.transform.localPosition.x, Gtemp.transform.localPosition.y, 0);
                Gtemp.transform.localScale = Vector3.one;
                Gtemp.transform.localRotation = Quaternion.identity;
                Button gbutton = Gtemp.GetComponent<Button>();
                gbutton.onClick.RemoveAllListeners();
                gbutton.onClick.AddListener(() =>
                {
                    PlayerButtonEvent(Gtemp);
                });
                playerselection.AllGameFBPlayers[i].button = gbutton;
                if (playerstatus == -1)
                {
                    Gtemp.SetActive(false);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("Adding fb player " + e.StackTrace);
        }
    }
    /// <summary>
    /// Sends one status request covering both lists and updates each row's status icon from the
    /// reply.
    /// </summary>
    public void RefreshStatus()
    {
        Debug.Log("Refreshing...");
        List<string> ids = new List<string>();
        for (int i = 0; i < playerselection.AllGamePlayers.Count; i++)
        {
            ids.Add(playerselection.AllGamePlayers[i].UserID);
        }
        for (int i = 0; i < playerselection.AllGameFBPlayers.Count; i++)
        {
            // A player in both lists is requested once; the reply is applied to both rows below.
            if (!ids.Contains(playerselection.AllGameFBPlayers[i].UserID))
            {
                ids.Add(playerselection.AllGameFBPlayers[i].UserID);
            }
        }
        StatusServer.instance.GetStatus(ids);
        // The handler is assigned after the request is sent and replaces any earlier one. Both
        // dictionaries are checked for each returned key first.
        StatusServer.instance.onStatusReceived = (Dictionary<string, int> data) =>
        {
            if (data != null)
            {
                foreach (KeyValuePair<string, int> item in data)
                {

                    Debug.Log(item.Key + " : " + item.Value);
                    // -1 hides the parent of the status image, which is the whole row; any other
                    // value shows the row and picks the sprite for that status.
                    if (item.Value == -1)
                    {
                        if (playerselection.AllGamePlayersDic.ContainsKey(item.Key))
                        {
                            playerselection.AllGamePlayersDic[item.Key].statusImage.transform.parent.gameObject.SetActive(false);
                        }

                        if (playerselection.AllGameFBPlayersDic.ContainsKey(item.Key))
                        {
                            playerselection.AllGameFBPlayersDic[item.Key].statusImage.transform.parent.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (playerselection.AllGamePlayersDic.ContainsKey(item.Key))
                        {
                            playerselection.AllGamePlayersDic[item.Key].statusImage.transform.parent.gameObject.SetActive(true);
                            playerselection.AllGamePlayersDic[item.Key].statusImage.sprite = GameManager.Instance.PlayerStatusSprite(item.Value);
                        }
                        if (playerselection.AllGameFBPlayersDic.ContainsKey(item.Key))
                        {
                            playerselection.AllGameFBPlayersDic[item.Key].statusImage.transform.parent.gameObject.SetActive(true);
                            playerselection.AllGameFBPlayersDic[item.Key].statusImage.sprite = GameManager.Instance.PlayerStatusSprite(item.Value);
                        }
                    }
                }
            }
        };
    }
    void RemovePlayerList(Transform ParentObj)
    {
        // GetComponentsInChildren includes ParentObj itself and every nested descendant, hidden rows
        // too, hence the skip. Destroy is deferred, so the rows still exist until the end of the frame.
        foreach (Transform item in ParentObj.GetComponentsInChildren<Transform>(true))
        {
            if (item != ParentObj)
            {
                Destroy(item.gameObject);
            }
        }
    }
    /// <summary>
    /// Draws avatar-only rows for ReadyPlayers under the create layout's ready container; unlike
    /// AddPlayer, these rows keep their default names.
    /// </summary>
    void ReadyPlayerDetails()
    {
        for (int i = 0; i < playerselection.ReadyPlayers.Count; i++)
        {
            GameObject Gtemp = Instantiate(ReadyPlayerInfoObj) as GameObject;
           
            Gtemp.transform.GetChild(0).GetComponent<Image>().sprite = GameManager.Instance.AvtartSprite(playerselection.ReadyPlayers[i].AvtarId);
            Gtemp.transform.parent = ReadyPlayerContent.transform;
            Gtemp.transform.localPosition = new Vector3(Gtemp.transform.localPosition.x, Gtemp.transform.localPosition.y, 0);
            Gtemp.transform.localScale = Vector3.one;
            Gtemp.transform.localRotation = Quaternion.identity;
        }
    }
    /// <summary>
    /// Sends an invite to the player named by the row and marks that player as invited in whichever
    /// list holds them: the sent marker is tinted and the button disabled, which AutoSelectPlayers
    /// reads as already invited.
    /// </summary>
    void PlayerButtonEvent(GameObject Gtemp)
    {
        ConnectionManager.I.SendInvite(Gtemp.name);
        SoundManager.instance.ButtonSound();
        if (playerselection.AllGamePlayersDic.ContainsKey(Gtemp.name))
        {
            playerselection.AllGamePlayersDic[Gtemp.name].sentImage.color = new Color(143f / 255f, 180f / 255f, 15 / 255f);
            playerselection.AllGamePlayersDic[Gtemp.name].button.interactable = false;
        }

        if (playerselection.AllGameFBPlayersDic.ContainsKey(Gtemp.name))
        {
            playerselection.AllGameFBPlayersDic[Gtemp.name].sentImage.color = new Color(143f / 255f, 180f / 255f, 15 / 255f);
            playerselection.AllGameFBPlayersDic[Gtemp.name].button.interactable = false;
        }
    }


   

    
    /// <summary>
    /// Tutorial sequence started by name from OnEnable: the arrow over the general list, then five
    /// seconds later the Facebook list, then five seconds later auto-select.
    /// </summary>
    IEnumerator PlayerSelectionScreenSet()
    {
        StopAllAnim();
        AllPlayerPointerAnim();
        yield return new WaitForSeconds(5);
        StopAllAnim();
        FbPlayerPointerAnim();
        yield return new WaitForSeconds(5);
        StopAllAnim();
        AutoSelectPointerAnim();
    }


    /// <summary>
    /// Each pointer start only runs while the tutorial is active; the argument passed to ArrowAnim
    /// differs for each pointer.
    /// </summary>
    void AllPlayerPointerAnim()
    {
        if (IstutorialPlay)
        {
            AllPlayerPointer.GetComponent<TutorialAnim>().ArrowAnim(349);
            Text txt = AllPlayertxt.GetComponent<Text>();
            txt.enabled = true;
        }
    }
    void AllPlayerPointerAnimStop()
    {
        AllPlayerPointer.GetComponent<TutorialAnim>().StopAnim();
        Text txt = AllPlayertxt.GetComponent<Text>();
        txt.enabled =false;
    }
    void FbPlayerPointerAnim()
    {
        if (IstutorialPlay)
        {
            FbPlayerPointer.GetComponent<TutorialAnim>().ArrowAnim(-287);
            Text txt = FbPlayertxt.GetComponent<Text>();
            txt.enabled = true;
        }
    }
    void FbPlayerPointerAnimStop()
    {
        FbPlayerPointer.GetComponent<TutorialAnim>().StopAnim();
        Text txt = FbPlayertxt.GetComponent<Text>();
        txt.enabled = false;
    }
    void AutoSelectPointerAnim()
    {
        if (IstutorialPlay)
        {
            AutoSelectPointer.GetComponent<TutorialAnim>().ArrowAnim(-765);
        }
    }
    void AutoSelectPointerAnimStop()
    {
        AutoSelectPointer.GetComponent<TutorialAnim>().StopAnim();
    }
    void NextbtnPointerAnim()
    {
        if (IstutorialPlay)
        {
            NextBtnPointer.GetComponent<TutorialAnim>().ArrowAnim(-358.9f);
        }
    }
    void NextbtnPointerAnimStop()
    {
        NextBtnPointer.GetComponent<TutorialAnim>().StopAnim();
    }
    /// <summary>
    /// Stops all four pointers and hides both hint texts together, so starting one pointer after
    /// this call leaves exactly one visible.
    /// </summary>
    void StopAllAnim()
    {
        if (IstutorialPlay)
        {
            AllPlayerPointerAnimStop();
            FbPlayerPointerAnimStop();
            AutoSelectPointerAnimStop();
            NextbtnPointerAnimStop();
        }
    }

}
