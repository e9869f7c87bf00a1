/*
 * Drives the player profile screen: it shows the player's stats, currency flags and avatar, a
 * tabbed leaderboard, and the avatar, settings and help overlays. Fades use iTween to animate a
 * CanvasGroup's alpha, then call a completion method by name on this GameObject, which enables or
 * disables input for that panel. Leaderboard tabs record their index in lastSelected and request a
 * board from WebService, and each response handler only redraws if its tab is still selected.
 * Leaving for game creation, game joining or signup disables this component, so OnEnable refreshes
 * everything the next time the screen is shown. A first-run tutorial moves pointer arrows from
 * button to button until Create Game stores the PlayerPrefs key that ends it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using DeadMosquito.AndroidGoodies;

public class PlayerProfileScreenManager : MonoBehaviour 
{
	/// <summary>
	/// Keys read from each player or currency dictionary in the leaderboard responses; _user_data
	/// names a nested dictionary that holds _username.
	/// </summary>
	private const string _reserved = "reserved";
	private const string _skill = "skill";
	private const string _lastbest = "lastbest";
	private const string _user_id = "user_id";
	private const string _avatar_id = "avatar_id";
	private const string _email = "email";
	private const string _country = "country";
    private const string _user_data = "user_data";
	private const string _username= "username";
    private const string _localCurrency = "localcurrency";
    private const string _summed_amount = "summed_amount";

    public Text Playernametxt, BestScoretxt, CurrentNetWorthtxt, VirtualCurrencytxt, SkillLeveltxt,localcurrencytxt,
    forigncurrencytxt;
    public Image PlayerImg,localcurrencyImg,FogigncurrencyImg;

	public GameObject LeaderboardInfo;
	public GameObject LeaderboardInfo2;
    public GameObject LeaderboardContent;
	public GameObject PlayerprofileCanvas;

	public GameObject GameSelectionCanvas;
	public GameObject GameSelectionScreen1;
	public GameObject GameSelectionScreen2;
	
	public GameObject SignupScreenObj;
	public GameObject AvatarSelectionScreen;
	public GameObject SettingScreen;
	public GameObject HelpScreen;

	public GameObject HelpContent;
	public GameObject[] HelpContentData;

	public ToggleGroup avatartogglegroup;

	/// <summary>
	/// Guards against repeated close requests while a panel fades or stays closed. Each close
	/// method runs only while its flag is false and then sets it, and the fade callbacks clear it
	/// again (avatar and help on fade-out, settings on fade-in).
	/// </summary>
	private bool AvatarScreenOpen, SettingScreenOpen, HelpScreenOpen;
	public GameObject CreateGamePointer, HelpPointer, HelpBackbtnPointer, AboutGameBtnPointer,AvtarIconPointer,AvtarIconPointer1;
	/// <summary>
	/// True only during the first-run tutorial; every pointer-start method checks it, while the
	/// stop methods ignore it.
	/// </summary>
	public bool IstutorialPlay;

	/// <summary>
	/// Set in Awake, so it is only valid once this component has been loaded.
	/// </summary>
	public static PlayerProfileScreenManager Instance;	

    public Sprite[] Licons;
    public Image Leaderboardicon;
    public Text Leaderboardtxt;
    public Toggle Currentbestgametoggle,Reserveaccounttoggle,LeadingCurrencytoggle;
    public ToggleGroup Musictogglegroup,sfxtogglegroup;

    public GameObject NativeShareButton;
    public Image LocalFlag , ForeignFlag;

    /// <summary>
    /// Index of the leaderboard tab shown: 0 current best game, 1 reserve account, 2 leading
    /// currency. The Parse methods compare against it to drop responses for a tab the user has
    /// already left.
    /// </summary>
    public int lastSelected;

    void Awake()
	{
		// Set before any OnEnable runs, because OnEnable itself calls through Instance.
		Instance = this;
	}

	void OnEnable()
	{
        // Runs each time the screen is shown again, because every exit path disables this
        // component.
        GameManager.Instance.currentScreen = GameManager.ScreenManager.PlayerProfileScreen;
        GameManager.Instance.gamestatus = GameManager.GameStatus.None;
        SetPlayerDetails ();

        // Resets the tab to "current best game" so that the board-2 request below is accepted by
        // ParseLeaderboard2.
        lastSelected = 0;

        if (!ConnectionManager.I.IsConnected) {
            ConnectionManager.I.Connect();
        }

        // Board 2 is the current best game board; its callback is assigned before the request so
        // the response is routed here.
        WebService.instance.onLeaderbordResponse2 = ParseLeaderboard2;
        WebService.instance.GetLeaderboard(2);
        Currentbestgametoggle.isOn = true;

		Instance.ServerstatusSet ();


		AvatarScreenOpen = false;
		SettingScreenOpen = false;
		HelpScreenOpen = false;

		// The key only appears after CreateGamebtn stores it, so the tutorial starts on every
		// visit until the player first creates a game.
		if (!PlayerPrefs.HasKey ("PlayerProfileTutorial")) {
			IstutorialPlay = true;
			HelpPointerAnim ();
		}

		// Syncs the on/off toggles with the volumes already stored in SoundManager, so the
		// settings panel opens showing the real state.
		GetMusic ();
		GetSfx ();
	}

	public void SetPlayerDetails()
	{
		// Reads everything from GameManager.Instance.pinfo. The currency codes are used as list
		// indexes into CountryAndCurrency.countrycurrency, so an index outside the list throws
		// here.
		Playernametxt.text = GameManager.Instance.pinfo.Username.ToUpper();
        BestScoretxt.text = GameManager.Instance.GetAmountString(GameManager.Instance.pinfo.BestScore,false);
        CurrentNetWorthtxt.text = GameManager.Instance.GetAmountString(GameManager.Instance.pinfo.Currentnetworth,false);
        VirtualCurrencytxt.text  = GameManager.Instance.GetAmountString(GameManager.Instance.pinfo.vcurrency,false);
		SkillLeveltxt.text = GameManager.Instance.pinfo.skilllevel.ToString().ToUpper ();

        Debug.Log("fid==>" + CountryAndCurrency.countrycurrency[GameManager.Instance.pinfo.ForeignCurrencyCode].CountryName);
        localcurrencytxt.text = CountryAndCurrency.countrycurrency[GameManager.Instance.pinfo.LocalCurrencyCode].CurrecnyCode;
        forigncurrencytxt.text = CountryAndCurrency.countrycurrency[GameManager.Instance.pinfo.ForeignCurrencyCode].CurrecnyCode;
        
		SetInitalToggle (avatartogglegroup,GameManager.Instance.pinfo.AvtarId);

        // The local flag is looked up by country name, but the foreign flag is looked up by the
        // currency code just written to forigncurrencytxt.
        LocalFlag.sprite = GameManager.GetCountryIcon(CountryAndCurrency.countrycurrency[GameManager.Instance.pinfo.LocalCurrencyCode].CountryName);
        ForeignFlag.sprite = GameManager.GetCurrencyIcon(forigncurrencytxt.text);
    }

	public void ServerstatusSet()
	{
        Debug.Log("Setting Profile");
		// Sends the current profile to StatusServer, with the skill enum converted to its integer
		// value.
		StatusServer.instance.SetPlayerData (GameManager.Instance.pinfo.UserID, GameManager.Instance.pinfo.Username, (int)GameManager.Instance.pinfo.skilllevel, GameManager.Instance.pinfo.BestScore,
            GameManager.Instance.pinfo.AvtarId,0);
	}

	/// <summary>
	/// Turns on only the toggle whose GameObject name equals the id (id 4 matches a toggle named
	/// "4"), turns all others off and shows that avatar in PlayerImg.
	/// </summary>
	void SetInitalToggle(ToggleGroup group,int id)
	{
		// Switch-off is allowed for the duration of the loop so the group does not force a toggle
		// back on while the others are being cleared; it is turned back off afterwards.
		group.allowSwitchOff = true;
		foreach (Toggle toggle in group.GetComponentsInChildren<Toggle>()) 
		{
            if (toggle.name == id.ToString())
            {
                toggle.isOn = true;
                PlayerImg.GetComponent<Image>().sprite = GameManager.Instance.AvtartSprite(id);
            }
			else
				toggle.isOn = false;

		}
		group.allowSwitchOff = false;
	}

	//Call From settings Icon btn Called by Unity
	public void Settingbtn()
	{
		SettingScreenAnim (true);
	}

	//Call From Help Icon btn Called by Unity
	public void Helpbtn()
	{
		HelpScreenAnim (true);
		// Tutorial step: the Help pointer is replaced by the pointer on the About Game button.
		HelpPointerAnimStop ();
		HelpAboutMakingMoneyPointerAnim ();
	}

    //Called by Unity
    public void CreateGamebtn()
    {
        ScreenAnim(true);
        CreateGamePointerAnimStop();
		// Storing this key marks the tutorial as done for later visits; OnEnable only checks
		// whether the key exists.
		PlayerPrefs.SetInt ("PlayerProfileTutorial", 0);
		IstutorialPlay = false;
		GameManager.Instance.pinfo.CurrentnetworthInGame = 0;
    }

    /// <summary>
    /// Fades the profile canvas to alpha 0 over 0.3 s. iTween then calls CreateGameAnimComplete or
    /// JoinGameAnimComplete by name on this GameObject, so renaming those methods silently breaks
    /// the transition.
    /// </summary>
    void ScreenAnim(bool creategame)
    {

        iTween.ValueTo(PlayerprofileCanvas, iTween.Hash
        ("from", PlayerprofileCanvas.GetComponent<CanvasGroup>().alpha, "to", 0, "time", 0.3f,
        "onupdate", (System.Action<object>)((newVal) =>
        {
			PlayerprofileCanvas.GetComponent<CanvasGroup>().alpha = (float)newVal;

        }), "oncomplete", creategame ? "CreateGameAnimComplete" : "JoinGameAnimComplete", "oncompletetarget", this.gameObject));

    }

    /// <summary>
    /// Completion of the join fade. It marks the game as a join, shows and resets the
    /// game-selection canvas, closes any open overlay, and shows only the second selection screen.
    /// </summary>
    public void JoinGameAnimComplete()
    {
		GameManager.Instance.gamestatus = GameManager.GameStatus.JoinGame;
        GameManager.Instance.currentScreen = GameManager.ScreenManager.GameJoinScreen;
        GameSelectionCanvas.GetComponent<CanvasGroup>().alpha = 1;
        GameSelectionCanvas.GetComponent<CanvasGroup>().interactable = true;
        GameSelectionCanvas.GetComponent<CanvasGroup>().blocksRaycasts = true;

		GameSelectionCanvas.GetComponent<GameSelectionScreenManager> ().ResetGameScreen ();

		// Each close call only does anything when its own guard flag allows it.
		AvatarClosebtn ();
		HelpClosebtn ();
		SettingClosebtn ();

        PlayerprofileCanvas.GetComponent<CanvasGroup>().interactable = false;
        PlayerprofileCanvas.GetComponent<CanvasGroup>().blocksRaycasts = false;
		GameSelectionScreen1Status (false);
		GameSelectionScreen2Status (true);

        // Disabling this component ends the profile screen's own updates until it is enabled
        // again, which runs OnEnable.
        PlayerprofileCanvas.GetComponent<PlayerProfileScreenManager>().enabled = false;
    }

	/// <summary>
	/// Shows or hides the first selection screen: alpha 1 or 0, with input and raycasts set to
	/// match.
	/// </summary>
	public void GameSelectionScreen1Status(bool status)
	{
		if (status)
			GameSelectionScreen1.GetComponent<CanvasGroup> ().alpha = 1;
		else
			GameSelectionScreen1.GetComponent<CanvasGroup> ().alpha = 0;
		
		GameSelectionScreen1.GetComponent<CanvasGroup>().interactable = status;
		GameSelectionScreen1.GetComponent<CanvasGroup>().blocksRaycasts = status;
	}

	 public void GameSelectionScreen2Status(bool status)
	 {
		if (status)
			GameSelectionScreen2.GetComponent<CanvasGroup> ().alpha = 1;
		else
			GameSelectionScreen2.GetComponent<CanvasGroup> ().alpha = 0;

		GameSelectionScreen2.GetComponent<CanvasGroup>().interactable = status;
		GameSelectionScreen2.GetComponent<CanvasGroup>().blocksRaycasts = status;
	 }

    /// <summary>
    /// Same as JoinGameAnimComplete for game creation, but it shows selection screen 1 instead of 2
    /// and leaves the overlays as they are.
    /// </summary>
    void CreateGameAnimComplete()
    {
		GameManager.Instance.gamestatus = GameManager.GameStatus.CreateGame;
		GameManager.Instance.currentScreen = GameManager.ScreenManager.GameCreateScreen;
        GameSelectionCanvas.GetComponent<CanvasGroup>().alpha = 1;
        GameSelectionCanvas.GetComponent<CanvasGroup>().interactable = true;
        GameSelectionCanvas.GetComponent<CanvasGroup>().blocksRaycasts = true;
		GameSelectionCanvas.GetComponent<GameSelectionScreenManager> ().ResetGameScreen ();
        PlayerprofileCanvas.GetComponent<CanvasGroup>().interactable = false;
        PlayerprofileCanvas.GetComponent<CanvasGroup>().blocksRaycasts = false;
		GameSelectionScreen1Status (true);
		GameSelectionScreen2Status (false);

        PlayerprofileCanvas.GetComponent<PlayerProfileScreenManager>().enabled = false;

    }

    //Call From Join Game btn Called by Unity
    public void JoinGamebtn()
    {
		// The in-game net worth is reset before the fade for joining; CreateGamebtn does the same
		// after starting its fade.
		GameManager.Instance.pinfo.CurrentnetworthInGame = 0;
        ScreenAnim(false);
    }

    //For Leaderboard remove current data
    void RemoveLeaderboardContent()
    {
		// GetComponentInChildren<Transform> returns a Transform, and enumerating a Transform
		// visits its direct children, so each existing row is destroyed. Destroy takes effect at
		// the end of the frame.
		foreach (Transform child in LeaderboardContent.GetComponentInChildren<Transform>())
        {
			if (child != LeaderboardContent.transform) {
                GameObject.Destroy(child.gameObject);
            }
        }

    }

    //Call From User Avatar btn Called by Unity
    public void Playericonbtn()
	{
		AvatarScreenAnim (true);

		// Tutorial step: the avatar icon pointer stops once the avatar panel is opened.
		AvtarPointerAnimStop ();
    }

    public void AvatarClosebtn()
    {
        if (!AvatarScreenOpen)
        {
            try
            {
                // The avatar change is pushed to GameManager and StatusServer. An exception is
                // only logged, and the panel still fades out.
                GameManager.Instance.UpdatePlayerInfo();
                ServerstatusSet();
            }
            catch (System.Exception)
            {
                Debug.Log("can not change avatar, no connection");
            }


            AvatarScreenAnim(false);

			// Tutorial step: after the avatar panel closes, the pointer moves on to Create Game.
			CreateGamePointerAnim ();
            AvatarScreenOpen = true;

        }
    }
		
	void AvatarScreenAnim(bool fade)
    {

        // Fades the avatar panel to 1 or 0 over 0.3 s, then calls AvatarScreenFadeIn or
        // AvatarScreenFadeOut by name.
        iTween.ValueTo(AvatarSelectionScreen, iTween.Hash
        ("from", AvatarSelectionScreen.GetComponent<CanvasGroup>().alpha, "to", fade? 1 : 0, "time", 0.3f,
        "onupdate", (System.Action<object>)((newVal) =>
        {
			AvatarSelectionScreen.GetComponent<CanvasGroup>().alpha = (float)newVal;

        }), "oncomplete", fade ? "AvatarScreenFadeIn" : "AvatarScreenFadeOut", "oncompletetarget", this.gameObject));

    }

	/// <summary>
	/// Uses only the first active toggle. Its GameObject name is parsed as the avatar id, so a
	/// non-numeric name makes Convert.ToInt32 throw.
	/// </summary>
	public void GetActiveToggle(ToggleGroup group)
	{
		foreach (Toggle toggle in group.ActiveToggles())
		{
			AvtarPointerAnimStop1();
			int id = System.Convert.ToInt32(toggle.name);
			PlayerImg.GetComponent<Image> ().sprite = GameManager.Instance.AvtartSprite (id);
            // The choice is only stored in GameManager here; it reaches the server when
            // AvatarClosebtn runs.
            GameManager.Instance.PlayerAvatarId(id);
            break;
		}

	}

	/// <summary>
	/// Input is enabled only after the fade-in ends, so the panel cannot be clicked while it is
	/// still appearing.
	/// </summary>
	void AvatarScreenFadeIn()
    {
		AvatarSelectionScreen.GetComponent<CanvasGroup>().interactable = true;
		AvatarSelectionScreen.GetComponent<CanvasGroup>().blocksRaycasts = true;
		SoundManager.instance.PopupOpenSound ();

		AvtarPointerAnim1 ();
    }

	void AvatarScreenFadeOut()
    {
		// Clearing the guard here lets AvatarClosebtn run again the next time the panel is closed.
		AvatarScreenOpen = false;

		AvatarSelectionScreen.GetComponent<CanvasGroup>().interactable = false;
		AvatarSelectionScreen.GetComponent<CanvasGroup>().blocksRaycasts = false;
		SoundManager.instance.PopupCloseSound ();
    }

    //Call From Setting Close btn Called by Unity
    public void SettingClosebtn()
	{
        // SettingScreenOpen stays true after a fade-out until the next fade-in, so a close request
        // on a closed settings panel does nothing.
        if (!SettingScreenOpen)
        {
            SettingScreenAnim(false);
            SettingScreenOpen = true;

        }
	}

	void SettingScreenAnim(bool fade)
    {
        iTween.ValueTo(SettingScreen, iTween.Hash
		("from", SettingScreen.GetComponent<CanvasGroup>().alpha, "to", fade ? 1 : 0, "time", 0.3f,
        "onupdate", (System.Action<object>)((newVal) =>
        {
			SettingScreen.GetComponent<CanvasGroup>().alpha = (float)newVal;

        }), "oncomplete", fade ? "SettingScreenFadeIn" : "SettingScreenFadeOut", "oncompletetarget", this.gameObject));

    }

	void SettingScreenFadeIn()
	{

		// A settings panel that has just opened can be closed once more.
		SettingScreenOpen = false;

		SettingScreen.GetComponent<CanvasGroup>().interactable = true;
		SettingScreen.GetComponent<CanvasGroup>().blocksRaycasts = true;
	}

    /// <summary>
    /// Also called directly from SignupScreenAnimComplete to hide settings at once, which is why it
    /// sets alpha to 0 itself and does not rely on the tween.
    /// </summary>
    void SettingScreenFadeOut()
    {
		Debug.Log ("come here");

        SettingScreenOpen = true;
		SettingScreen.GetComponent<CanvasGroup>().alpha = 0;
        SettingScreen.GetComponent<CanvasGroup>().interactable = false;
        SettingScreen.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    //Sharing App On All Social Sharing Services
	public void AppShare()
	{
        // Opens the Android share sheet with a text that ends in the app's bundle identifier.
        AndroidShare.ShareText("Making Money™", "Making Money™ the App Have you got it? Download Now! It’s Free!!\n\n" + Application.bundleIdentifier, true, "Share via...");
	}

	public void InviteFriend()
	{
		FBMananger.instance.InviteFriend ();
	}

    //Set Music Button Value
	public void MusicSet(Toggle t)
	{
		// Binary volume: a toggle that is on gives volume 1, off gives 0.
		bool status = t.isOn;
		if (!status)
			SoundManager.instance.MusicVolume (0);
		else
			SoundManager.instance.MusicVolume (1);
	}
	
    //Set Sfx Button Value
    public void SFXSet(Toggle t)
	{
		bool status = t.isOn;
		if (!status)
			SoundManager.instance.SFXVolume (0);
		else
			SoundManager.instance.SFXVolume(1);
	}
	
    //Get Music Volume Value
	void GetMusic()
	{
		// Only an exact volume of 0 counts as off; any other value shows the On toggle.
		if (SoundManager.instance.GetMusicVolume () == 0)
			ResetToggle (Musictogglegroup, false);
		else
			ResetToggle (Musictogglegroup, true);
	}
	
    //Reset Toggle On Off Value
	void ResetToggle(ToggleGroup group,bool status)
	{
		// As in SetInitalToggle, switch-off is allowed only while the states are being written.
		group.allowSwitchOff = true;
		foreach (Toggle toggle in group.GetComponentsInChildren<Toggle>()) 
		{
			if(toggle.name ==  "OnBtnMusic"){
				toggle.isOn = status;
			}
			else if(toggle.name ==  "OFFbtnMusic"){
				toggle.isOn = !status;
			}
			if(toggle.name ==  "OnBtnSfx"){
				toggle.isOn = status;
			}
			else if(toggle.name ==  "OFFbtnSfx"){
				toggle.isOn = !status;
			}
			
		}
		group.allowSwitchOff = false;
		
	}

    //Get Sfx Volume Value
    void GetSfx()
    {
        Debug.Log("SFX=>" + SoundManager.instance.GetSfxVolume());
        // The same rule as GetMusic: 0 is off, any other volume is on.
        if (SoundManager.instance.GetSfxVolume() == 0)
            ResetToggle(sfxtogglegroup, false);
        else
            ResetToggle(sfxtogglegroup, true);
    }
		
	//Call From Close Help Screen Called by Unity
	public void HelpClosebtn()
	{
        if (!HelpScreenOpen)
        {
            // Tutorial step: closing Help stops the Back-button pointer and points to the avatar
            // icon.
            HelpScreenAnim(false);
			HelpScreenOpen = true;
            HelpBackbtnPointerAnimStop();
			AvtarPointerAnim ();
        }
	}

	void HelpScreenAnim(bool fade)
    {

        // Fades the help panel to 1 or 0 over 0.3 s, then calls HelpScreenFadeIn or
        // HelpScreenFadeOut by name.
        iTween.ValueTo(HelpScreen, iTween.Hash
        ("from", HelpScreen.GetComponent<CanvasGroup>().alpha, "to", fade? 1 : 0, "time", 0.3f,
        "onupdate", (System.Action<object>)((newVal) =>
        {
			HelpScreen.GetComponent<CanvasGroup>().alpha = (float)newVal;

        }), "oncomplete", fade ? "HelpScreenFadeIn" : "HelpScreenFadeOut", "oncompletetarget", this.gameObject));

    }

	void HelpScreenFadeIn()
	{
		HelpScreen.GetComponent<CanvasGroup>().interactable = true;
		HelpScreen.GetComponent<CanvasGroup>().blocksRaycasts = true;
	}

	void HelpScreenFadeOut()
	{
		// Clears the guard so HelpClosebtn can run again, then returns the help content to its
		// starting state for the next visit.
		HelpScreenOpen = false;

		HelpScreen.GetComponent<CanvasGroup>().interactable = false;
		HelpScreen.GetComponent<CanvasGroup>().blocksRaycasts = false;
		HelpScreenReset ();
	}


	void HelpScreenReset()
	{
		// Scrolls the help content back to the top and hides every detail section, so help reopens
		// on its index view.
		HelpContent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        for (int i = 0; i < HelpContentData.Length; i++)
        {
            HelpContentData[i].SetActive(false);
        }
    }

    void LogoutScreenAnim()
    {
        // Same fade as ScreenAnim, but on completion it goes to the signup screen.
        iTween.ValueTo(PlayerprofileCanvas, iTween.Hash
        ("from", PlayerprofileCanvas.GetComponent<CanvasGroup>().alpha, "to", 0, "time", 0.3f,
        "onupdate", (System.Action<object>)((newVal) =>
        {
			PlayerprofileCanvas.GetComponent<CanvasGroup>().alpha = (float)newVal;

        }), "oncomplete", "SignupScreenAnimComplete", "oncompletetarget", this.gameObject));

    }
    void SignupScreenAnimComplete()
    {
        SignupScreenStatus(true);
        // Settings is hidden at once, with no fade, because logout is started from the settings
        // panel.
        SettingScreenFadeOut();
        PlayerprofileCanvas.GetComponent<CanvasGroup>().interactable = false;
        PlayerprofileCanvas.GetComponent<CanvasGroup>().blocksRaycasts = false;

        PlayerprofileCanvas.GetComponent<PlayerProfileScreenManager>().enabled = false;

    }

	/// <summary>
	/// When the status is false, alpha is left unchanged and only input is disabled.
	/// </summary>
	void SignupScreenStatus(bool status)
	{
		if (status)
        SignupScreenObj.GetComponent<CanvasGroup> ().alpha = 1;
		
		SignupScreenObj.GetComponent<CanvasGroup>().interactable = status;
		SignupScreenObj.GetComponent<CanvasGroup>().blocksRaycasts = status;


	}

    public void LogoutPopup()
    {
        // Logoutokaybtn or LogoutCancelbtn is called depending on which popup button is pressed.
        GenericPopup.Instance.PopupMessage("MESSAGE", "ARE YOU SURE WANT TO LOGOUT ?", "OKAY", "CANCEL", Logoutokaybtn, LogoutCancelbtn);

    }

    void Logoutokaybtn()
    {
        // The local Facebook id and saved login are cleared, the player is removed from
        // StatusServer and disconnected, Facebook logout is called, and only then does the screen
        // fade to signup.
        GameManager.Instance.pinfo.FBID = null;
        GameManager.Instance.RemoveLoginStatus();
        StatusServer.instance.Remove(GameManager.Instance.pinfo.UserID);
        ConnectionManager.I.Disconnect();
        LoginManager.DeleteSavedLogin();
        FBMananger.instance.CallFBLogout();
        LogoutScreenAnim();

    }

    /// <summary>
    /// Cancel only closes the popup; nothing else changes.
    /// </summary>
    void LogoutCancelbtn()
    {
    }

    /// <summary>
    /// Maps a tab to a board id, icon and title: tab 0 gives board 2, tab 1 gives board 3, and any
    /// other tab gives board 1 (leading currency). It then sets that board's callback and sends the
    /// request.
    /// </summary>
    void LeaderboardtxtUpdate(int tab)
    {
        int boardId = 1;

        if (tab == 0)
        {
            boardId = 2;
            Leaderboardicon.sprite = Licons[0];
            Leaderboardtxt.text = "CURRENT BEST GAME";
        }
        else if (tab == 1)
        {
            boardId = 3;
            Leaderboardicon.sprite = Licons[1];
            Leaderboardtxt.text = "RESERVE ACCOUNT";
        }
        else
        {
            Debug.Log("nEW LeADERBOARD: " + tab);
            Leaderboardicon.sprite = Licons[2];
            Leaderboardtxt.text = "LEADING CURRENCY";

        }

        // Only the callback for the requested board is replaced, so a late response for another
        // board still reaches its own Parse method and is dropped by its lastSelected check.
        if (boardId == 1)
        {
            WebService.instance.onLeaderbordResponse1 = ParseLeaderboard1;
        }
        else if (boardId == 2)
        {
            WebService.instance.onLeaderbordResponse2 = ParseLeaderboard2;
        }
        else if (boardId == 3)
        {
            WebService.instance.onLeaderbordResponse3 = ParseLeaderboard3;
        }

        WebService.instance.GetLeaderboard(boardId);
    }


    

    /// <summary>
    /// Response for board 2. It is ignored unless tab 0 is still selected or the request failed.
    /// Otherwise each entry dictionary becomes a LeaderBoardData in the shared static list, and the
    /// rows are rebuilt.
    /// </summary>
    public void ParseLeaderboard2(WebServiceResult wsr)
    {
        Debug.Log("Last Selected " + lastSelected);
        if (lastSelected != 0)
            return;

        Debug.Log("Success? " + wsr.success);
        if (!wsr.success)
            return;

        // The payload must be a list of string-keyed dictionaries. Numbers are parsed from their
        // ToString form, so a missing key or a wrong type throws and stops the rebuild.
        List<object> allPlayers = (List<object>)wsr.data;
        StringBuilder sb = new StringBuilder();
        LeaderBoardManager.leaderboarddetails.Clear();
        Debug.Log("Players = " + allPlayers.Count);
        for (int i = 0; i < allPlayers.Count; ++i)
        {
            Dictionary<string, object> info = (Dictionary<string, object>)allPlayers[i];
            int skill = int.Parse(info[_skill].ToString());
            double reserved = double.Parse(info[_reserved].ToString());
            Dictionary<string, object> userData = (Dictionary<string, object>)info[_user_data];
            string userName = (string)userData[_username];
            int avatarID = int.Parse(info[_avatar_id].ToString());

            double lastBest = double.Parse(info[_lastbest].ToString());
            // The skill integer is cast to the SkillLevel enum, and its name is the text shown in
            // the row.
            PlayerInfo.SkillLevel skillt = (PlayerInfo.SkillLevel)skill;
            // The displayed amount depends on WebService.sortType: 2 shows the last best value,
            // and any other value shows the reserved amount.
            double totalamount = WebService.instance.sortType == 2 ? lastBest : reserved;
            LeaderBoardManager.LeaderBoardData leaderBoardData = new LeaderBoardManager.LeaderBoardData(userName, avatarID, skillt.ToString(), totalamount);
            LeaderBoardManager.leaderboarddetails.Add(leaderBoardData);
            // The StringBuilder only collects a debug dump of every entry, logged after the rows
            // are built.
            sb.Append("----------\n").Append(userName).Append(" reserved:").Append(reserved).Append("skill:")
                .Append(skill).Append(" avatarID:").Append(avatarID).Append(" lastbest: ").Append(lastBest);                
        }
        Debug.Log("Filling details");
        FillLeaderboardDetails();
        Debug.Log(sb.ToString());
    }
    /// <summary>
    /// Same parsing as ParseLeaderboard2 for board 3, accepted only while tab 1 is selected; the
    /// same sortType rule picks the amount.
    /// </summary>
    public void ParseLeaderboard3(WebServiceResult wsr)
    {
        Debug.Log("Last Selected" + lastSelected);
        if (lastSelected != 1)
            return;

        if (!wsr.success)
            return;
        List<object> allPlayers = (List<object>)wsr.data;
        StringBuilder sb = new StringBuilder();
        LeaderBoardManager.leaderboarddetails.Clear();
        for (int i = 0; i < allPlayers.Count; ++i)
        {
            Dictionary<string, object> info = (Dictionary<string, object>)allPlayers[i];
            int skill = int.Parse(info[_skill].ToString());
            double reserved = double.Parse(info[_reserved].ToString());
            Dictionary<string, object> userData = (Dictionary<string, object>)info[_user_data];
            string userName = (string)userData[_username];
            int avatarID = int.Parse(info[_avatar_id].ToString());

            double lastBest = double.Parse(info[_lastbest].ToString());
            PlayerInfo.SkillLevel skillt = (PlayerInfo.SkillLevel)skill;
            double totalamount = WebService.instance.sortType == 2 ? lastBest : reserved;
            LeaderBoardManager.LeaderBoardData leaderBoardData = new LeaderBoardManager.LeaderBoardData(userName, avatarID, skillt.ToString(), totalamount);
            LeaderBoardManager.leaderboarddetails.Add(leaderBoardData);
            sb.Append("----------\n").Append(userName).Append(" reserved:").Append(reserved).Append("skill:")
                .Append(skill).Append(" avatarID:").Append(avatarID).Append(" lastbest: ").Append(lastBest);
        }
        FillLeaderboardDetails();
        Debug.Log(sb.ToString());
    }
    /// <summary>
    /// Board 1 response, accepted only while tab 2 is selected. It fills leaderboarddetails2 with a
    /// country name and summed amount for each entry and draws the currency rows.
    /// </summary>
    public void ParseLeaderboard1(WebServiceResult wsr)
    {
        Debug.Log("Last Selected" + lastSelected);
        if (lastSelected != 2)
            return;

        if (!wsr.success)
            return;
        List<object> allPlayers = (List<object>)wsr.data;
        StringBuilder sb = new StringBuilder();
        LeaderBoardManager.leaderboarddetails2.Clear();
        for (int i = 0; i < allPlayers.Count; ++i)
        {
            Dictionary<string, object> info = (Dictionary<string, object>)allPlayers[i];
            string currCode = (string)info[_localCurrency];
            try
            {
                // Maps the currency code to its country name. If the lookup or the amount read
                // throws, the exception is swallowed and only that entry is skipped; it still uses
                // up no rank, since ranks come from list positions.
                currCode = CountryAndCurrency
                .countrycurrency.Find(x => x.CurrecnyCode.Equals(currCode))
                .CountryName;
                string totalamount = info[_summed_amount].ToString();
                LeaderBoardManager.LeaderBoardData2 leaderBoardData = new LeaderBoardManager.LeaderBoardData2(currCode, totalamount);
                LeaderBoardManager.leaderboarddetails2.Add(leaderBoardData);
            }
            catch (System.Exception) {
            }
        }
        FillLeaderboardDetails2();
    }

    /// <summary>
    /// Tab toggle handlers act only when a toggle turns on. lastSelected is set before the request
    /// so the matching Parse method accepts the reply.
    /// </summary>
    public void Currentbestgamebtn(Toggle toggle)
    {
        if (toggle.isOn)
        {
            lastSelected = 0;
            LeaderboardtxtUpdate(0);
        }
    }

    public void ReserveAccountbtn(Toggle toggle)
    {
        if (toggle.isOn)
        {
            lastSelected = 1;
            LeaderboardtxtUpdate(1);
        }
    }

    public void LeadingCurrenybtn(Toggle toggle)
    {
        if (toggle.isOn)
        {
            lastSelected = 2;
            LeaderboardtxtUpdate(2);
        }
    }


    /// <summary>
    /// Clears the old rows, then creates one LeaderboardInfo row for each entry. The prefab's
    /// children 1 to 5 are rank, avatar, name, skill and amount, and the rank is the list position
    /// plus one.
    /// </summary>
    void FillLeaderboardDetails()
    {
        RemoveLeaderboardContent();
		for (int i = 0; i < LeaderBoardManager.leaderboarddetails.Count; i++)
        {
            GameObject obj = GameObject.Instantiate(LeaderboardInfo) as GameObject;
            obj.transform.GetChild(1).GetComponentInChildren<Text>().text = "" + (i+1);
			obj.transform.GetChild (2).GetComponent<Image> ().sprite = GameManager.Instance.AvtartSprite (LeaderBoardManager.leaderboarddetails [i].AvtarId);
            obj.transform.GetChild(3).GetComponent<Text>().text = LeaderBoardManager.leaderboarddetails[i].Username;
			obj.transform.GetChild(4).GetComponent<Text>().text = LeaderBoardManager.leaderboarddetails[i].SkillLevel;
			obj.transform.GetChild(5).GetComponent<Text>().text =  GameManager.Instance.GetAmountString(LeaderBoardManager.leaderboarddetails[i].BestScore,false);

            // SetParent keeps the world transform, so z, scale and rotation are reset afterwards
            // so the row sits flat in the scroll content.
            obj.transform.SetParent(LeaderboardContent.transform);
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 0);
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.identity;
        }

    }

    /// <summary>
    /// Same row building for the currency board using LeaderboardInfo2: rank, flag by country name,
    /// country name and amount.
    /// </summary>
    void FillLeaderboardDetails2()
    {
        RemoveLeaderboardContent();
        for (int i = 0; i < LeaderBoardManager.leaderboarddetails2.Count; i++)
        {
            GameObject obj = GameObject.Instantiate(LeaderboardInfo2) as GameObject;
            obj.transform.GetChild(1).GetComponentInChildren<Text>().text = "" + (i + 1);
            obj.transform.GetChild(2).GetComponent<Image>().sprite = GameManager.GetCountryIcon(LeaderBoardManager.leaderboarddetails2[i].Country);
            obj.transform.GetChild(3).GetComponent<Text>().text = LeaderBoardManager.leaderboarddetails2[i].Country;
            // The amount is kept as a string and parsed back into a double for formatting, so a
            // non-numeric string throws here.
            obj.transform.GetChild(4).GetComponent<Text>().text = GameManager.Instance.GetAmountString(double.Parse(LeaderBoardManager.leaderboarddetails2[i].Amount.ToString()),false);

            obj.transform.SetParent(LeaderboardContent.transform);
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 0);
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.identity;
        }
    }

    #region Tutorial

    /// <summary>
    /// Tutorial order: Help, then About Game, then the help Back button, then the avatar icon, then
    /// an avatar choice, then Create Game. Each start only shows its arrow while IstutorialPlay is
    /// true.
    /// </summary>
    void CreateGamePointerAnim()
    {
        if (IstutorialPlay)
            CreateGamePointer.GetComponent<TutorialAnim>().ArrowAnim(-358.9f);
	}

	void CreateGamePointerAnimStop()
    {
        // Stops run whether or not the tutorial is active, so they are safe to call on every
        // button press.
        CreateGamePointer.GetComponent<TutorialAnim>().StopAnim();
    }



    void HelpPointerAnim()
    {
        if (IstutorialPlay)
            HelpPointer.GetComponent<TutorialAnim>().ArrowAnim(0f);
	}

	void HelpPointerAnimStop()
    {
        HelpPointer.GetComponent<TutorialAnim>().StopAnim();
    }


    public void HelpAboutMakingMoneyPointerAnim()
    {
        if (IstutorialPlay)
            AboutGameBtnPointer.GetComponent<TutorialAnim>().ArrowAnim(-542.3f);
	}

	public void HelpAboutMakingMoneyPointerStop()
    {
        AboutGameBtnPointer.GetComponent<TutorialAnim>().StopAnim();
    }


    /// <summary>
    /// Public so other help screens can start and stop the Back-button step of the tutorial.
    /// </summary>
    public void HelpBackbtnPointerAnim()
    {
        if (IstutorialPlay)
            HelpBackbtnPointer.GetComponent<TutorialAnim>().ArrowAnim(0f);
	}

	public void HelpBackbtnPointerAnimStop()
    {
        HelpBackbtnPointer.GetComponent<TutorialAnim>().StopAnim();
    }


    void AvtarPointerAnim()
    {
        if (IstutorialPlay)
            AvtarIconPointer.GetComponent<TutorialAnim>().ArrowAnim(0f);
	}

	void AvtarPointerAnimStop()
    {
        AvtarIconPointer.GetComponent<TutorialAnim>().StopAnim();
    }

	/// <summary>
	/// Second avatar pointer, shown inside the avatar panel once it has faded in and stopped by
	/// GetActiveToggle when an avatar is picked.
	/// </summary>
	void AvtarPointerAnim1()
    {
        if (IstutorialPlay)
            AvtarIconPointer1.GetComponent<TutorialAnim>().ArrowAnim(0f);
	}

	void AvtarPointerAnimStop1()
    {
        AvtarIconPointer1.GetComponent<TutorialAnim>().StopAnim();
    }

    #endregion

}
