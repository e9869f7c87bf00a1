/*
 * Wraps a Photon load-balancing client as a single shared instance that connects to the game
 * server, creates or joins a room, sends the player's setup data, and then exchanges turn, move,
 * card, money and forex messages during a match. The usual sequence is BindConnectionManager,
 * ConnectToServer, CreateGame or JoinGame, and then SendInitialData, which runs when the room
 * response arrives. Replies come back through OnOperationResponse and OnEvent. Those handlers
 * update the shared GameManager and its PlayerInfo records, then notify the UI through the public
 * delegate fields. Fields such as isMyTurn, lastCardDetails and gameoverdata carry state from one
 * incoming message to later calls.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine.UI;

public class ConnectionManager : LoadBalancingClient {
	private static ConnectionManager _instance;
	/// <summary>
	/// Set by BindConnectionManager; almost every method and handler reads it, so binding must
	/// happen before connecting.
	/// </summary>
	public GameManager gameManager;

	#region Delegates
	/// <summary>
	/// Reports the result of the server's authentication reply (response code 230) with a success
	/// flag and a message.
	/// </summary>
	public delegate void ServerConnectEvent(bool success, string message);
	public ServerConnectEvent OnServerConnected;
	/// <summary>
	/// Set true only when a TurnChange event names this player's UserID, and cleared on TimedOut.
	/// SendMoveOperation refuses to send while it is false.
	/// </summary>
	public bool isMyTurn = false;
	/// <summary>
	/// Holds the most recent card payload. TurnChange, AdvanceToMarketMax and the
	/// UpdateTradeDirection reply overwrite it, and a TurnChange without card details sets it to
	/// null.
	/// </summary>
	public  Dictionary<byte, object> lastCardDetails = null;
	public delegate void GameCreationEvent(bool success, string message);
	public GameCreationEvent OnGameCreate = null;

	public delegate void GameJoinEvent(bool success, string message);
	public GameJoinEvent OnGameJoined = null;

	public delegate void DisconnectEvent(StatusCode statusCode);
	public DisconnectEvent OnDisconnect = null;

	/// <summary>
	/// True between sending an UpdateTradeDirection request and receiving the server's reply to it.
	/// </summary>
	public bool updatingTradeDirection = false;

	public delegate void MoveConfirmResponse();
	/// <summary>
	/// One-shot callback. The MoveOperation reply invokes it and then resets it to null, so each
	/// registration fires at most once.
	/// </summary>
	public MoveConfirmResponse onMoveConfirmed = null;

	public delegate void GameStartEvent();
	public GameStartEvent onGameStarted = null;

	public delegate void ReadyToStart();
	public ReadyToStart onReadyToStart = null;

	/// <summary>
	/// The last argument is true only when the card details carry an ActionType byte of 0.
	/// </summary>
	public delegate void TurnChange(string playerID, int diceNum, Dictionary<byte, object> data, bool actionrequired);
	public TurnChange onTurnChange = null;

	public delegate void TurnChangeEvent();
	public TurnChangeEvent onTurnchangeEvent = null;

	public delegate void TimeOut();
	public TimeOut onTimeOut = null;

	public delegate void MoveToken(string player,int steps,int finalPos);
	public MoveToken onMoveToken = null;

	public delegate void InterestRateChange(float rate);
	public InterestRateChange OnInterestRateChanged = null;

	public delegate void GBOTChange(double rate);
	public GBOTChange OnGBOTChanged = null;

	public delegate void InflationRateChanged(float rate);
	public InflationRateChanged OnInflationRateChanged = null;

	public delegate void OnNotification(string message);
	public OnNotification onNotificationReceived = null;

	public delegate void GameOver(Dictionary<string, object[]> data);
	public GameOver onGameOver = null;

	/// <summary>
	/// Keeps the GameOver event until onGameOverAction consumes it, which may happen later if the
	/// result popup is deferred.
	/// </summary>
	public EventData gameoverdata = null;

	public delegate void OnInvited(string username,string roomname,int gametype,int gamevalue);

	public OnInvited onInvited = null;

	#endregion

	/// <summary>
	/// Flags that gate new connect, join and create attempts. They are cleared when an attempt
	/// starts and set again on failure or disconnect.
	/// </summary>
	public bool canJoin = true, canCreate = true, canConnect = true;

	/// <summary>
	/// Private, so the only instance is the one created through the property I, using the UDP
	/// protocol.
	/// </summary>
	private ConnectionManager () : base (ExitGames.Client.Photon.ConnectionProtocol.Udp) { }

	/// <summary>
	/// Creates the instance on first access and returns that same object on every later access.
	/// </summary>
	public static ConnectionManager I {
		get {
			if (_instance == null) {
				_instance = new ConnectionManager ();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Links the manager and the GameManager in both directions, so each can reach the other
	/// through its own field.
	/// </summary>
	public void BindConnectionManager (GameManager g) {
		gameManager = g;
		g.connectionManager = this;
	}

	public void ConnectToServer () {

		// The app id, master server address and version are assigned on every call, before
		// TryConnect calls Connect, which uses them.
		AppId = "Game";
		AutoJoinLobby = true;
		Application.runInBackground = true;
		CustomTypes.Register();
		MasterServerAddress = "game-server.example:5055";
		AppVersion = "1.0";

		// A random id is generated only when none exists yet, so calling this method again keeps
		// the same UserId.
		if (UserId == null) {
			UserId = "Player" + Random.Range (0, 298765);
		}
		Debug.Log ("UserID: " + UserId);
		Debug.Log("Playername :"+PlayerName);

		bool connected = false;
		int connectionAttempt=0;
		// Makes up to four attempts and sleeps one second after each failed one. If the first
		// three fail and the fourth succeeds, the thread sleeps about three seconds in total.
		while (!connected && connectionAttempt<4) {
			connected = TryConnect ();
			if (!connected) {
				System.Threading.Thread.Sleep (1000);
			}
			Debug.Log (connectionAttempt++);

		}
		// Sets a 20000 ms (20 second) disconnect timeout on the peer after the attempt loop ends.
		this.loadBalancingPeer.DisconnectTimeout = 20000;
		Debug.Log ("Resend commands: " + this.loadBalancingPeer.ResentReliableCommands);
	}

	/// <summary>
	/// Returns true when Connect accepts the request, or when the client is already connecting to
	/// the master server or is connected and ready.
	/// </summary>
	public bool TryConnect () {
		if (this.Connect ()) {
			gameManager.statusText.text = "connecting...";
			return true;
		}
		// This fallback counts an existing or pending connection as success, so ConnectToServer
		// stops retrying in that case.
		return this.State == ClientState.ConnectingToMasterserver || this.IsConnectedAndReady;
	}

	/// <summary>
	/// Asks the server for a new room whose name is built from the current time and the player's
	/// id. The server's reply is handled in the CreateRoom case of OnOperationResponse.
	/// </summary>
	public void CreateGame () { // called from any game play screen
		canCreate = false;
		PlayerInfo pInfo = gameManager.pinfo;

		RoomOptions roomOptions = new RoomOptions ();
		roomOptions.CheckUserOnJoin = false;
		roomOptions.IsOpen = true;
		// The room is hidden from lobby listings, so others can only join it by its exact name,
		// which SendInvite passes on.
		roomOptions.IsVisible = false;
		// The byte cast keeps only the low eight bits, so a maxPlayers of 256 would become 0.
		roomOptions.MaxPlayers = (byte) gameManager.maxPlayers;
		Debug.Log ("Max player : " + gameManager.maxPlayers);
		Debug.Log ("Before Logging in !" + IsConnectedAndReady);
		if (!IsConnectedAndReady) {
			ConnectToServer ();
		}
		// Counts whole seconds since the Unix epoch in UTC. With 1234567 seconds and a UserID of
		// Player42, the room name is 1234567Player42.
		int seconds = (int) ((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds );
		string roomName = seconds+""+pInfo.UserID;
		// Stored on the GameManager so that JoinGame and SendInvite use the same name.
		gameManager.roomname = roomName;
		Debug.Log ("roomName: " + roomName);
		if (OpCreateRoom (roomName, roomOptions, ExitGames.Client.Photon.LoadBalancing.TypedLobby.Default)) {
			Debug.Log("State = " + State);
			Debug.Log ("Logging in !");
			gameManager.statusText.text = "Creating room...";
			canCreate = false;
		} else {
			GameSelectionScreenManager.canCreate = true;
		}

	}

	/// <summary>
	/// Joins the room named in gameManager.roomname. The loop over RoomInfoList only logs player
	/// counts.
	/// </summary>
	public void JoinGame () {
		canJoin = false;
		string name = "Room1";
		Debug.Log ("Room Name==>" + name);
		foreach (KeyValuePair<string, RoomInfo> element in RoomInfoList) {
			Debug.Log (element.Value + " has " + element.Value.PlayerCount + " players");
		}
		// The result arrives in the JoinRoom case of OnOperationResponse, which then sends the
		// initial data.
		if (OpJoinRoom (gameManager.roomname)) {
			gameManager.statusText.text = "Joining room...";
		} else {
			GameSelectionScreenManager.canJoin = true;
		}
	}

	/// <summary>
	/// Sends a request with no parameters. The shown handlers do not process a response to it.
	/// </summary>
	public void RequestUserData()
	{
		loadBalancingPeer.OpCustom (MakingMoneyOperationCode.requestUserData, null, true);
	}

	/// <summary>
	/// Packs this player's products, avatar, currencies, trade direction, name, currencies and
	/// skill into one request. The ProductDetailsTransfer reply then reports create or join
	/// success.
	/// </summary>
	public void SendInitialData (bool creatingRoom) {
		gameManager.isGameStarted = false;
		System.Threading.Thread.Sleep (1000);
		try {
			PlayerInfo pInfo = gameManager.pinfo;
			GameManager gm = gameManager;
			Dictionary<byte, object> eventData = new Dictionary<byte, object> ();
			int[] prod = new int[pInfo.ExportProduct.Count];
			int[] prodimport = new int[pInfo.ImportProduct.Count];
			Debug.Log ("Products:" + prod.Length);
			// Each product is sent as its index in ProductManager.ProductList. A product missing
			// from that list is sent as -1, because that is what FindIndex returns.
			for (int i = 0; i < pInfo.ExportProduct.Count; i++)
				prod[i] = ProductManager.ProductList.FindIndex(x => x == pInfo.ExportProduct[i]) ;
			for(int i=0;i<pInfo.ImportProduct.Count;i++)
				prodimport[i] = ProductManager.ProductList.FindIndex(x => x == pInfo.ImportProduct[i]) ;
			
			eventData.Add (Parameter.Products, prod);
			eventData.Add (Parameter.ImportProduct, prodimport);
			eventData.Add (Parameter.Avtar, pInfo.AvtarId);
			eventData.Add (Parameter.LocalCurrencyCode, pInfo.LocalCurrencyCode);
			eventData.Add (Parameter.ForeignCurrencyCode, pInfo.ForeignCurrencyCode);
			eventData.Add (Parameter.Tradedirection, (int) pInfo.tradedirection);
			eventData.Add (Parameter.ActionInfo, pInfo.Username);
			eventData.Add(Parameter.virtualcurrency, pInfo.vcurrency );
			eventData.Add(Parameter.skilllevel, (int) pInfo.skilllevel );

			// Reads the stored balance, defaulting to "0.0". A value that cannot be parsed throws,
			// and the catch below logs it, so no request is sent.
			pInfo.CurrentnetworthInGame= System.Double.Parse(PlayerPrefs.GetString("withdrawal","0.0"));
			eventData.Add (Parameter.Userbalance, pInfo.CurrentnetworthInGame);

			// Game type and value go only with the room creator's data. A joining player sends
			// without them.
			if (creatingRoom) {
				eventData.Add (Parameter.GameType, gm.gameType);
				eventData.Add (Parameter.GameValue, gm.gameVal);
			}
			// The request is sent only when the peer exists. Any exception inside the try block is
			// logged and swallowed.
			if (loadBalancingPeer != null) {
				Debug.Log ("IsConnectedAndReady = " + IsConnectedAndReady);
				bool sent = loadBalancingPeer.OpCustom (OperationCode.ProductDetailsTransfer, eventData, true);
				Debug.Log ("sent = " + sent);
				gameManager.statusText.text = "Sending user data...";
			}
		} catch (System.Exception ex) {
			Debug.Log ("Sendind initials exception : " + ex.Message);
		}
	}

	public void StopTimersOnServer()
	{
		loadBalancingPeer.OpCustom (OperationCode.StopTimers, null, true);
	}

	/// <summary>
	/// Resets the join, create and connect flags, or notifies listeners, depending on the kind of
	/// disconnect. Then it lets the base client process the status.
	/// </summary>
	public override void OnStatusChanged (StatusCode statusCode) {
		Debug.LogWarning ("Status: " + statusCode.ToString ());
		if (statusCode == StatusCode.Disconnect) {
			canConnect = true;
			// A plain disconnect re-enables every connect, join and create attempt. It does not
			// call OnDisconnect.
			canJoin = canCreate = true;
			if (gameManager.currentScreen == GameManager.ScreenManager.PlayerSelectionScreen) {
				GameSelectionScreenManager.canJoin = true;
				GameSelectionScreenManager.canCreate = true;
			}
		} else if (statusCode == StatusCode.TimeoutDisconnect) {
			if (OnDisconnect != null) {
				OnDisconnect (statusCode);
			}
			if (gameManager.currentScreen == GameManager.ScreenManager.PlayerSelectionScreen) {
				GameSelectionScreenManager.canJoin = true;
				GameSelectionScreenManager.canCreate = true;
			}
		} else if (statusCode == StatusCode.DisconnectByServerLogic) {
			// When the server drops the connection, a joiner is always notified. A creator is
			// notified only once the game has started.
			if (gameManager.gamestatus == GameManager.GameStatus.JoinGame && OnDisconnect != null) {
				OnDisconnect (statusCode);
			}
			if (gameManager.isGameStarted && gameManager.gamestatus==GameManager.GameStatus.CreateGame && OnDisconnect != null) {
				OnDisconnect (statusCode);
			}
		} else if (statusCode == StatusCode.DisconnectByServerTimeout) {
			// A server timeout shows a popup only during gameplay, after the game has started. It
			// does not call OnDisconnect.
			if (gameManager.currentScreen == GameManager.ScreenManager.GamePlayScreen && gameManager.isGameStarted)
				GenericPopup.Instance.PopupMessage ("DISCONNECTED", "DISCONNECTED BY SERVER", "OK", GameScreenManager.Instance.Logoutokaybtn, GameScreenManager.Instance.Logoutokaybtn);
		}
			
		// The base handler runs after the custom handling, so the flags and callbacks above
		// already reflect the new status.
		base.OnStatusChanged (statusCode);
		Debug.Log ("Status: " + statusCode);
	}

	/// <summary>
	/// Sends a request with no parameters that tells the server this player's action is finished
	/// and the turn should pass.
	/// </summary>
	public void PlayerTookAction()
	{
		loadBalancingPeer.OpCustom (OperationCode.TurnChange, null, true);
	}

	/// <summary>
	/// Same as PlayerTookAction, except that it uses an operation code that keeps the turn with
	/// this player.
	/// </summary>
	public void PlayerTookActionNoTurnChange()
	{
		loadBalancingPeer.OpCustom (OperationCode.ActionWithoutTurnChange, null, true);
	}
	/// <summary>
	/// The data argument is optional, so a card action can be sent without any parameters.
	/// </summary>
	public void SendCardAction(Dictionary<byte, object> data = null){
		loadBalancingPeer.OpCustom (OperationCode.CardAction, data, true);
	}
	/// <summary>
	/// Forwards Photon's internal debug messages to the Unity log, after the base handling.
	/// </summary>
	public override void DebugReturn (DebugLevel level, string message) {
		base.DebugReturn (level, message);
		Debug.Log (message);

	}

	//Send functions 
	public void SendEvaluateSuperSale () {

		loadBalancingPeer.OpCustom (OperationCode.EvaluateSuperSale, null, true);
	}
	public void SendEvaluateNationalShipping () {
		loadBalancingPeer.OpCustom (OperationCode.EvaluateNationalShipping, null, true);
	}
	/// <summary>
	/// Sends the new direction as a byte and sets updatingTradeDirection. It also schedules a
	/// timeout method on the GameManager five seconds later, which the reply cancels.
	/// </summary>
	public void UpdateTradeDirection (PlayerInfo.TradeDirection dir) {
		Dictionary<byte, object> Data = new Dictionary<byte, object> ();
		Data.Add (Parameter.Tradedirection, (byte) dir);
		updatingTradeDirection = true;
		loadBalancingPeer.OpCustom (OperationCode.UpdateTradeDirection, Data, true);
		gameManager.Invoke ("UpdateTradeDirectionTimeout", 5.0f);
	}
	public void SendEvaluateMasterClearing () {
		loadBalancingPeer.OpCustom (OperationCode.EvaluateMasterClearing, null, true);
	}
	public void SendEvaluateTax () {
		loadBalancingPeer.OpCustom (OperationCode.EvaluateTax, null, true);
	}
	public void SendEvaluateInsurence () {
		loadBalancingPeer.OpCustom (OperationCode.EvaluateInsurence, null, true);

	}
	public void SendUpdateInflationRateOp () {
		loadBalancingPeer.OpCustom (OperationCode.UpdateInflationrate, null, true);

	}
	/// <summary>
	/// Routes each server reply by its operation code. Create and join replies lead to
	/// SendInitialData, and the acknowledgement of that data raises OnGameCreate or OnGameJoined.
	/// </summary>
	public override void OnOperationResponse (OperationResponse operationResponse) {

		this.DebugReturn (DebugLevel.ERROR, operationResponse.ToStringFull ());
		switch (operationResponse.OperationCode) {

		case OperationCode.CreateRoom :
			// A return code of 0 means success. Only then is the player's setup data sent, with
			// the creator flag set.
			if (operationResponse.ReturnCode == 0) {
				gameManager.statusText.text = "Room created...";
				System.Threading.Thread.Sleep (100);
				SendInitialData (true);
				canCreate = false;

			} else {
				Debug.Log ("room creation failed : " + operationResponse.DebugMessage);
				gameManager.statusText.text = string.Empty;
				canCreate = true;
				// The failure goes to the create or join callback depending on gamestatus, not on
				// which operation failed. The JoinRoom and ProductDetailsTransfer failures below
				// use the same routing.
				if (gameManager.gamestatus == GameManager.GameStatus.CreateGame) {
					if (OnGameCreate != null)
						OnGameCreate (false, operationResponse.DebugMessage);
				} else {
					if (OnGameJoined != null)
						OnGameJoined (false, operationResponse.DebugMessage);
				}
			}

			break;
		case OperationCode.JoinRoom :
			if (operationResponse.ReturnCode == 0) {
				gameManager.statusText.text = "Room joined...";
				System.Threading.Thread.Sleep (100);
				Debug.Log ("OnOperationResponse : JoinGame");
				SendInitialData (false);
				canJoin = false;

			} else {
				canJoin = true;
				gameManager.statusText.text = string.Empty;
				Debug.Log ("room Joining failed : " + operationResponse.DebugMessage);
				if (gameManager.gamestatus == GameManager.GameStatus.CreateGame) {
					if (OnGameCreate != null)
						OnGameCreate (false, operationResponse.DebugMessage);
				} else {
					if (OnGameJoined != null)
						OnGameJoined (false, operationResponse.DebugMessage);
				}
			}
			break;
		// The response with code 230 is handled as authentication. OnServerConnected is invoked
		// without a null check, so it must be assigned before connecting.
		case 230 :
			Debug.Log ("Authenticate" + operationResponse.ReturnCode);
			if (operationResponse.ReturnCode == 0) {
				OnServerConnected (true, "connected to server" + operationResponse.DebugMessage);
				gameManager.statusText.text = "Connected...";
			} else {
				gameManager.statusText.text = string.Empty;
				OnServerConnected (false, "connecting failed:" + operationResponse.DebugMessage);
			}

			break;
		// The server's acknowledgement of SendInitialData. This is the last step before create or
		// join is reported as done.
		case OperationCode.ProductDetailsTransfer :
			Debug.Log ("Server ack about initial data");
			if (operationResponse.ReturnCode == 0) {
				gameManager.statusText.text = "Done...";
				if (gameManager.gamestatus == GameManager.GameStatus.CreateGame){
					if (OnGameCreate != null)
					{
						OnGameCreate(true, "GAME CREATED");
					}
				}else{
					if (OnGameJoined != null)
					{
						OnGameJoined (true, "GAME JOINED");
					}
				}
			} else {
				gameManager.statusText.text = string.Empty;

				if (gameManager.gamestatus == GameManager.GameStatus.CreateGame) {
					if (OnGameCreate != null)
						OnGameCreate (false, operationResponse.DebugMessage);
				} else {
					if (OnGameJoined != null)
						OnGameJoined (false, operationResponse.DebugMessage);
				}
			}
			break;
		case OperationCode.UpdateTradeDirection :
			// Cancels the five second timeout scheduled in UpdateTradeDirection. It keeps any card
			// details the server returns and clears the in-progress flag.
			gameManager.CancelInvoke ("UpdateTradeDirectionTimeout");	
			if(operationResponse.Parameters.ContainsKey(Parameter.LastCardDetails))
				lastCardDetails = (Dictionary<byte,object>)operationResponse.Parameters[Parameter.LastCardDetails];
			updatingTradeDirection = false;
			break;
		case OperationCode.UpdateInflationrate :
			// The reply must contain an InflationRate stored as a float; otherwise the cast or
			// lookup throws.
			float val = (float) operationResponse.Parameters [Parameter.InflationRate];
			gameManager.pinfo.inflationRate = val;
			if (OnInflationRateChanged != null)
				OnInflationRateChanged (val);
			break;
		case OperationCode.MoveOperation :
			Debug.Log ("Move COnfirmed...");
			if (onMoveConfirmed != null) {
				onMoveConfirmed ();
				onMoveConfirmed = null;
			}
			break;
		}
		base.OnOperationResponse (operationResponse);
		// A game asked for before the connection was ready (canCreate still false) is created once it is.
		if (operationResponse.OperationCode == 230 && operationResponse.ReturnCode == 0 && !canCreate)
			CreateGame ();
	}
	/// <summary>
	/// Runs the base event handling first, then applies each server event to the GameManager, the
	/// player records and the UI. Two early returns skip the rest of the switch.
	/// </summary>
	public override void OnEvent (EventData photonEvent) {
		base.OnEvent (photonEvent);
		switch (photonEvent.Code) {
		case EventCode.PlayerInfoSent :
			Debug.Log("-------------------------Player info event-------------------------");
			foreach (KeyValuePair<byte, object> IT in photonEvent.Parameters) {
				Debug.Log (IT.Key + ":" + IT.Value);
			}
			// Each entry is a dictionary for one player. The status update includes the avatar and
			// optional action info only when an avatar is present.
			object[] players = (object[]) photonEvent.Parameters [Parameter.PlayerDetails];
			Debug.Log ("Users : " + players.Length);

			for (int j = 0; j < players.Length; j++) {

				Dictionary<byte, object> player = (Dictionary<byte, object>) players [j];
				string username = (string) player [Parameter.Username];
				Debug.Log ("Player:" + username);
				PlayerInfo.PlayerStatus pType = (PlayerInfo.PlayerStatus) (int) player [Parameter.PlayerType];

				if (player.ContainsKey (Parameter.Avtar)) {

					int avtarId = (int) player [Parameter.Avtar];

					string actionInfo =null;
					if(player.ContainsKey(Parameter.ActionInfo))
						{actionInfo =(string) player [Parameter.ActionInfo];}
					gameManager.UpdatePlayerStatus (username, pType, avtarId,actionInfo);
				} else {
					gameManager.UpdatePlayerStatus (username, pType);
				}
			}
			break;
		// Marks the game as started, which UpdatePlayerAmount requires before it will apply money
		// changes. It then refreshes the amounts and cards on screen.
		case EventCode.GameStart :
			Debug.Log ("Game Start !");
			gameManager.isGameStarted = true;
			if (onGameStarted != null) {
				onGameStarted ();
 			}
			GameScreenManager.Instance.PlayerAmountUpdate ();
			GameScreenManager.Instance.CardFill();
			break;
		case EventCode.ReadyToPlay :
			// Every username in this event must already be a key in otherPlayers, because the
			// lookup below has no ContainsKey check.
			Dictionary <byte, object> [] values = (Dictionary <byte, object> []) photonEvent.Parameters [Parameter.PlayerDetails];
			for (int i = 0; i < values.Length; i++) {
				string username = (string) values [i] [Parameter.Username];
				PlayerInfo player = gameManager.otherPlayers [username];
				player.AvtarId = (int) values [i] [Parameter.Avtar];
				player.ForeignCurrencyCode = (int) values [i] [Parameter.ForeignCurrencyCode];
				player.LocalCurrencyCode = (int) values [i] [Parameter.LocalCurrencyCode];
				player.country = CountryAndCurrency.countrycurrency.ElementAt (player.LocalCurrencyCode).CountryName;
				player.gameAmount = (double) values [i] [Parameter.GameAmount];
				// The local forex rate is the local currency's USD rate divided by the foreign
				// currency's USD rate. With rates of 80 and 1.25 it is 64, and the foreign rate is
				// 1/64, or 0.015625.
				player.forexRateLocal = CountryAndCurrency.countrycurrency[player.LocalCurrencyCode].usdToLocal / CountryAndCurrency.countrycurrency[player.ForeignCurrencyCode].usdToLocal;
				player.forexRateForeign = 1 / (player.forexRateLocal);
				player.skilllevel=(PlayerInfo.SkillLevel)(int) values [i] [Parameter.skilllevel];
				// Copies the same values into this player's own record when the entry is for them.
				if (username.Equals (gameManager.pinfo.UserID)) {
					PlayerInfo p = gameManager.pinfo;
					p.AvtarId = player.AvtarId;
					p.ForeignCurrencyCode = player.ForeignCurrencyCode;
					p.LocalCurrencyCode = player.LocalCurrencyCode;
					p.country = player.country;
					p.gameAmount = (double) values [i] [Parameter.GameAmount];
					p.forexRateLocal = CountryAndCurrency.countrycurrency[player.LocalCurrencyCode].usdToLocal / CountryAndCurrency.countrycurrency[player.ForeignCurrencyCode].usdToLocal;
					p.forexRateForeign = 1 / (player.forexRateLocal);
					p.skilllevel = player.skilllevel;
				}
			}

			if (onReadyToStart != null) {
				onReadyToStart ();
			}
			break;
		case EventCode.TurnChange :
			// Records whose turn it is, the dice value and the last card. lastCardDetails is set
			// before the callbacks run, so they can read it.
			string playerID = (string) photonEvent.Parameters [Parameter.PlayerId];
			Debug.Log ("Turn change : " + playerID);
			isMyTurn = playerID.Equals (gameManager.pinfo.UserID);

			int diceNum = (int) photonEvent.Parameters [Parameter.DiceNum];
			Debug.Log ("dice number : " + diceNum);
			Dictionary<byte, object> card_data = null;
			if (photonEvent.Parameters.ContainsKey (Parameter.LastCardDetails)) {
				card_data = (Dictionary<byte, object>) photonEvent.Parameters [Parameter.LastCardDetails];
			}
			bool actionRequired = false;
			if (card_data != null) {
				if (card_data.ContainsKey (Parameter.ActionType)) {
					// An ActionType byte of 0 means the player must act. Any other value, or a
					// missing key, leaves the flag false.
					actionRequired = ((byte) card_data [Parameter.ActionType] == 0) ? true : false;
				}
			}
			lastCardDetails = card_data;
			if (onTurnchangeEvent != null) {
				onTurnchangeEvent ();
			}
			if (onTurnChange != null) {
				onTurnChange (playerID, diceNum, card_data, actionRequired);
			}

			break;
		// Passes the mover, the dice steps and the server's final position to onMoveToken. This
		// class does not compute the position.
		case EventCode.PlayerMove :
			int steps = (int) photonEvent.Parameters [Parameter.DiceNum];
			string playerid = (string) photonEvent.Parameters [Parameter.PlayerId];
			int finalPos = (int) photonEvent.Parameters [Parameter.FinalPosition];

			if (onMoveToken != null) {
				onMoveToken (playerid, steps, finalPos);
			}
			break;
		case EventCode.TimedOut :

			isMyTurn = false;
			Debug.Log ("Time out !, now turn will change");
			if (onTimeOut != null) {
				onTimeOut ();
			}

			break;
		case EventCode.UpdatePlayerAmount : {

			// Before GameStart, this returns from OnEvent entirely, so the amount update is
			// dropped rather than deferred.
			if (!gameManager.isGameStarted)
				return;

			double amount = (double) photonEvent.Parameters [Parameter.GameAmount];
			double vcurrency = (double) photonEvent.Parameters [Parameter.virtualcurrency];
			string p = (string) photonEvent.Parameters [Parameter.Username];
			Debug.Log ("Amount update " + p+" = "+amount);
			// The sender's username must be a key in otherPlayers, because this indexer has no
			// ContainsKey check.
			gameManager.otherPlayers [p].gameAmount = amount;
			gameManager.otherPlayers [p].vcurrency = vcurrency;

			// The prospect and business intelligence counts are read only when investmentCount is
			// present, and are then assumed to be present too.
			if (photonEvent.Parameters.ContainsKey (Parameter.investmentCount)) {
				gameManager.otherPlayers [p].investmentCount = (int) photonEvent.Parameters [Parameter.investmentCount];
				gameManager.otherPlayers [p].prospectCount = (int) photonEvent.Parameters [Parameter.prospectCount];
				gameManager.otherPlayers [p].businessIntelligenceCount = (int) photonEvent.Parameters [Parameter.businessIntelligenceCount];
			}

			float int_rate = (float) photonEvent.Parameters [Parameter.InterestRate];
			gameManager.interestRate = int_rate;
			if (OnInterestRateChanged != null)
				OnInterestRateChanged (int_rate);

			if (p == gameManager.pinfo.UserID) {
				
				// The new amount is compared with the stored one before it is overwritten. Going
				// from 500 to 650 plays the receive sound, 650 to 500 plays the debit sound, and
				// an equal amount plays no sound.
				if (amount > gameManager.pinfo.gameAmount) {
					SoundManager.instance.ReceiveMoneySound ();
				} else if (amount < gameManager.pinfo.gameAmount) {
					SoundManager.instance.DebitMoneySound ();
				}
				gameManager.pinfo.gameAmount = amount;
				// The player info is refreshed only when the virtual currency actually changed.
				if (gameManager.pinfo.vcurrency != vcurrency) {
					gameManager.pinfo.vcurrency = vcurrency;
					gameManager.UpdatePlayerInfo ();
				}
				GameScreenManager.Instance.PlayerAmountUpdate ();
				if (photonEvent.Parameters.ContainsKey (Parameter.investmentCount)) {
					gameManager.pinfo.investmentCount = (int) photonEvent.Parameters [Parameter.investmentCount];
					gameManager.pinfo.prospectCount = (int) photonEvent.Parameters [Parameter.prospectCount];
					gameManager.pinfo.businessIntelligenceCount = (int) photonEvent.Parameters [Parameter.businessIntelligenceCount];
				}
			}
			// Refreshes the profile card only while it is visible.
			if (Playerprofile.Instance.playerprofilecard.activeSelf) {

				Playerprofile.Instance.UpdatePlayerAmountsOnProfileCard ();
			}
			break;
		}
		// Replaces a player's bought cards and container map with the server's lists, for the
		// matching other player and for this player.
		case EventCode.PlayerCardsRefresh :
			string cardsOwner = (string) photonEvent.Parameters [Parameter.Username];
			int[] availableCards = (int[]) photonEvent.Parameters [Parameter.productsInCard];
			Dictionary<int,int> containers = (Dictionary<int,int>) photonEvent.Parameters [Parameter.LastCardDetails];
			if (gameManager.otherPlayers.ContainsKey (cardsOwner)) {
				gameManager.otherPlayers [cardsOwner].cardsBought.Clear ();
				gameManager.otherPlayers [cardsOwner].cardContainers.Clear();
				gameManager.otherPlayers [cardsOwner].cardsBought.AddRange (availableCards);
				gameManager.otherPlayers [cardsOwner].cardContainers = containers;
			}
			if(cardsOwner.Equals(gameManager.pinfo.UserID))
			{
				gameManager.pinfo.cardsBought.Clear ();
				gameManager.pinfo.cardContainers.Clear();
				gameManager.pinfo.cardsBought.AddRange (availableCards);
				gameManager.pinfo.cardContainers = containers;

			}
			break;
		// Each entry has the form player$cardId$share. For example, Player42$3$0.25 gives card 3 a
		// share of 0.25. All players' lists are cleared first, so the event is a full snapshot.
		case EventCode.InvestmentCardCount :
			string[] investmentShares = (string[]) photonEvent.Parameters [Parameter.productsInCard];
			foreach (KeyValuePair<string, PlayerInfo> entry in gameManager.otherPlayers) {
				entry.Value.investmentsBought.Clear ();
				entry.Value.investmentShare.Clear ();
			}
			gameManager.pinfo.investmentsBought.Clear ();
			gameManager.pinfo.investmentShare.Clear ();
			for (int i = 0; i < investmentShares.Length; i++) {
				string[] shareinfo = investmentShares[i].Split ('$');
				string player = shareinfo[0];
				int cardId = int.Parse (shareinfo[1]);
				string shareProduct = shareinfo[2];
				Debug.Log (player + ":" + InvestmentCard.Instance.investmentcard[cardId].name + ":" + shareProduct);

				if (gameManager.otherPlayers.ContainsKey (player)) {
					PlayerInfo playerOp = gameManager.otherPlayers [player];
					playerOp.investmentsBought.Add (cardId);
					// Dictionary.Add throws if the same card id appears twice for one player in a
					// single event.
					playerOp.investmentShare.Add (cardId, float.Parse (shareProduct));
				}
				if(gameManager.pinfo.UserID.Equals(player))
				{
					gameManager.pinfo.investmentsBought.Add (cardId);
					gameManager.pinfo.investmentShare.Add (cardId, float.Parse (shareProduct));

				}
			}
			break;
		case EventCode.LastActionInfo :
			break;
		case EventCode.GameSatisticsSent :
			double GBOT = (double) photonEvent.Parameters [Parameter.Balance];
			gameManager.GBOT = GBOT;
			// When gameType equals 1, the screen shows gameVal minus the received value plus one.
			// With gameVal 10 and a received 3, it shows 8.
			if(gameManager.gameType == 1)
			{
                int rounds = (int)photonEvent.Parameters[Parameter.GameValue];
				GameScreenManager.Instance.RoundsText.text = (gameManager.gameVal-rounds+1).ToString();
				Debug.Log("Round received: "+rounds);
			}
			if (OnGBOTChanged != null)
				OnGBOTChanged (GBOT);
			break;
		case EventCode.ForexUpdate :

			Dictionary <byte, object> [] forex_values = (Dictionary <byte, object> []) photonEvent.Parameters [Parameter.PlayerDetails];
			Debug.Log ("Forex rate update players: " + forex_values.Length);
			for (int i = 0; i < forex_values.Length; i++) {
				Dictionary<byte, object> parameters = forex_values [i];
				// Only the first element of the forex data is used. The foreign rate is its
				// reciprocal, so 64 gives 0.015625.
				double[] data = (double[]) parameters [Parameter.forexdata];
				string player = parameters [Parameter.Username] as string;
				Debug.Log ("User: " + player);
				if (gameManager.otherPlayers.ContainsKey (player)) {
					gameManager.otherPlayers [player].forexRateLocal = data [0];
					gameManager.otherPlayers [player].forexRateForeign = 1 / data [0];
					Debug.Log ("New Forex rate = " + data [0] + " Player = " + player);
				}
				if (player.Equals (gameManager.pinfo.UserID)) {
					gameManager.pinfo.forexRateLocal = data [0];
					gameManager.pinfo.forexRateForeign = 1 / data [0];
					Debug.Log ("My New Forex rate = " + data [0]);
				}
			}
			// The amounts and the sound update once after all players have been processed, not for
			// each player.
			GameScreenManager.Instance.PlayerAmountUpdate ();
			Debug.Log ("Updated forex rates : " + gameManager.pinfo.forexRateLocal + " & " + gameManager.pinfo.forexRateForeign);
			SoundManager.instance.ForexRateChangeSound ();
			break;
		case EventCode.Notification : 
			string notification = (string) photonEvent.Parameters [Parameter.Notification];
			if (onNotificationReceived != null)
				onNotificationReceived (notification);
			break;
		// Stores the event and either shows the result now or leaves it in gameoverdata for a
		// later onGameOverAction call.
		case EventCode.GameOver :
			Debug.Log ("Game End event");
			gameManager.isGameStarted = false;
			gameoverdata = photonEvent;
			Debug.Log ((photonEvent.ToStringFull ()));
			int readyCount = 0;
			foreach (KeyValuePair<string, PlayerInfo> item in gameManager.otherPlayers) {
				if (item.Value.status == PlayerInfo.PlayerStatus.ReadyToPlay)
					readyCount++;
			}
            // With fewer than two other players in ReadyToPlay status, or in MTM games, the result
            // is shown at once.
            if (readyCount < 2)
            {
                onGameOverAction();
            }
            else
            {
                if (gameManager.gameType == GameManager.GameType.MTM)
                {
                    onGameOverAction();
                }
                else
                {
                    // In other game types, if it is this player's turn, only a log line is written
                    // and gameoverdata stays set for a later call.
                    if (isMyTurn)
					{
                        Debug.Log("Waiting for start");
                    }
                    else
					{
                        onGameOverAction();
                    }
                }
            }
			break;
		// Ends the game locally: it stops card and token coroutines, shows a popup whose buttons
		// go home, and asks to leave the room.
		case EventCode.DisconnectPlayer :
			gameManager.isGameStarted = false;
			string message = (string) photonEvent.Parameters [Parameter.Notification];
			CardIntance.Instance.StopAllCoroutines();
			PlayerCounterMovement.instance.StopAllCoroutines();
			GenericPopup.Instance.PopupMessage("GAME OVER", message, "NEW GAME", GameResultScreen.Instance.HomeButton, GameResultScreen.Instance.HomeButton);
			loadBalancingPeer.OpLeaveRoom (false);
			break;
		case EventCode.AdvanceToMarketMax :
			Debug.Log ("Advance to market max");
			if(PlayerCounterMovement.instance.isMoving)
			{
				PlayerCounterMovement.instance.StopAllCoroutines ();
			}
			string playerName = (string) photonEvent.Parameters [Parameter.Username];
			// The player must already have an entry in playerTokenPositions. The value is only
			// logged.
			int playerInitialPos = PlayerCounterMovement.instance.playerTokenPositions[playerName];	
			Debug.Log("Playerpos: "+playerInitialPos);
			int finalpos = (int) photonEvent.Parameters [Parameter.DiceNum];
			// A negative final position returns from OnEvent before lastCardDetails or the token
			// are touched.
			if(finalpos<0)
				return;
			Dictionary<byte, object> cardDetail = (Dictionary<byte, object>) photonEvent.Parameters [Parameter.LastCardDetails];
			lastCardDetails = cardDetail;
			PlayerCounterMovement.instance.AdvanceToMarketMax (finalpos, playerName, cardDetail);
			break;
		case EventCode.SkillLevelChanges :
			// Updates the skill level for the matching other player and for this player when the
			// names match.
			string userName = photonEvent.Parameters [Parameter.Username].ToString ();
			if(gameManager.otherPlayers.ContainsKey(userName))
				gameManager.otherPlayers[userName].skilllevel=(PlayerInfo.SkillLevel) (int) photonEvent.Parameters [Parameter.skilllevel];
			if(gameManager.pinfo.UserID.Equals(userName))
				gameManager.pinfo.skilllevel=(PlayerInfo.SkillLevel) (int) photonEvent.Parameters [Parameter.skilllevel];
			break;
		case EventCode.PostMoveOperation :
			break;
		// Event code 100 carries an invitation, in the same parameter layout that SendInvite
		// sends.
		case 100 :
			Debug.Log ("Message received from another world !!!!");
			foreach(KeyValuePair<byte,object> k in photonEvent.Parameters)
			{
				Debug.Log (k.Key+" : "+k.Value);
			}
			int gameType = -1;
			if(photonEvent.Parameters.ContainsKey(Parameter.GameType))
				gameType = (int)photonEvent.Parameters[Parameter.GameType];
			
			int gameValue = -1;
			if(photonEvent.Parameters.ContainsKey(Parameter.GameValue))
				gameValue = (int)photonEvent.Parameters[Parameter.GameValue];
			
			string userNameInvite =string.Empty;

			if(photonEvent.Parameters.ContainsKey(Parameter.Username))
				userNameInvite = (string)photonEvent.Parameters[Parameter.Username];

			
			string Room =string.Empty;

			if(photonEvent.Parameters.ContainsKey(Parameter.Notification))
				Room = (string)photonEvent.Parameters[Parameter.Notification];
			

			// The invite reaches onInvited only if all four fields were present. A missing field
			// keeps its -1 or empty default and suppresses the callback.
			if(Room != string.Empty && userNameInvite != string.Empty && gameType != -1 && gameValue != -1 )
			{
				Debug.Log ("Invited");
				if(onInvited != null)
					onInvited(userNameInvite, Room, gameType, gameValue);
			}
				
			break;
		// Applies another player's trade direction change. It also applies this player's own
		// change as confirmed by the server.
		case EventCode.UpdateTradeDirection :
			string updatedUser = photonEvent.Parameters [Parameter.Username] as string;
			Debug.Log ("Update Trade direction : " + updatedUser + " : " + (PlayerInfo.TradeDirection) 
				(int) photonEvent.Parameters [Parameter.Tradedirection]);
			if (gameManager.otherPlayers.ContainsKey (updatedUser)) {
				gameManager.otherPlayers [updatedUser].tradedirection = (PlayerInfo.TradeDirection) 
				(int) photonEvent.Parameters [Parameter.Tradedirection];
			}
			if(gameManager.pinfo.UserID.Equals(updatedUser))
			{
				gameManager.pinfo.tradedirection = (PlayerInfo.TradeDirection) 
					(int) photonEvent.Parameters [Parameter.Tradedirection];
			}

			break;
		}
	}

	/// <summary>
	/// Consumes the stored GameOver event and clears the field, so a later call has no event to
	/// show. It plays the end sound and, when result data is present, shows the win or loss popup.
	/// </summary>
	public void onGameOverAction()
		{
			EventData photonEvent =gameoverdata;
			gameoverdata = null;
			SoundManager.instance.GameEndSound ();
			string gameEndMessage = string.Empty;

			if (photonEvent.Parameters.ContainsKey (MakingMoneyParamterCode.GameOverReason)) {

				gameEndMessage = (string) photonEvent.Parameters [MakingMoneyParamterCode.GameOverReason];
			}
			if (photonEvent.Parameters.ContainsKey (MakingMoneyParamterCode.GameOverData)) {
				Dictionary<string, object[]> playerDetails = (Dictionary<string, object[]> )  photonEvent.Parameters [MakingMoneyParamterCode.GameOverData];
				PlayerCounterMovement.instance.StopAllCoroutines ();

				SoundManager.instance.StartBGSound ();
				// The first entry of the result dictionary, in enumeration order, is taken as the
				// winner and compared with this player's UserID.
				if (playerDetails.ElementAt(0).Key.Equals(GameManager.Instance.pinfo.UserID))
				{
					GenericPopup.Instance.PopupMessage("GAME OVER! ", "CONGRATULATIONS!!\n\nYOU WON!", () => GameResultScreen.Instance.FillPlayerDetails(playerDetails));
				}
				else
				{
					GenericPopup.Instance.PopupMessage("GAME OVER", "YOU LOST THE GAME\n\nBETTER LUCK NEXT TIME", "NEW GAME", () => GameResultScreen.Instance.HomeButton(), () => GameResultScreen.Instance.FillPlayerDetails(playerDetails));
				}
				// The card and popups are cleared only when GameOverData is present. A reason
				// without data changes nothing visible.
				CardIntance.Instance.DestroyCard (0);
			}

		}

	/// <summary>
	/// Sends the dice value only on this player's turn. The MoveOperation reply then fires the
	/// one-shot onMoveConfirmed callback.
	/// </summary>
	public void SendMoveOperation (int dice) 
	{
		if (!isMyTurn)
			return;
		Dictionary<byte, object> GroupProperties = new Dictionary<byte, object> ();
		GroupProperties.Add (Parameter.DiceNum, dice);
		ConnectionManager.I.loadBalancingPeer.OpCustom (OperationCode.MoveOperation, GroupProperties, true);
	}
	/// <summary>
	/// Sends this player's current game amount with the local forex rate. The ForexUpdate event
	/// later carries the server's updated rates.
	/// </summary>
	public void SendForexRateExchange () {
		Dictionary<byte, object> GroupProperties = new Dictionary<byte, object> ();
		GroupProperties.Add (Parameter.GameAmount, gameManager.pinfo.gameAmount);
		GroupProperties.Add (Parameter.forexdata, gameManager.pinfo.forexRateLocal);
		loadBalancingPeer.OpCustom (OperationCode.Forex_rate_exchange, GroupProperties, true);
	}

	/// <summary>
	/// Sends this player's skill level with their UserID. The resulting SkillLevelChanges event
	/// updates the records.
	/// </summary>
	public void SendSkillUpdate()
	{
		Dictionary<byte, object> eventData = new Dictionary<byte, object> ();
		eventData.Add (Parameter.skilllevel, (int) gameManager.pinfo.skilllevel);
		eventData.Add (Parameter.Username, gameManager.pinfo.UserID);
		loadBalancingPeer.OpCustom (OperationCode.SkillLevelUpdate, eventData, true);
	}
	public void SkipTurn()
	{
		loadBalancingPeer.OpCustom (OperationCode.SkipTurn, null, true);
	}
	/// <summary>
	/// The invited user's id goes under ActionInfo and the room name under Notification. The
	/// receiving client reads that room name from Notification in event case 100.
	/// </summary>
	public void SendInvite(string invitedUserId)
	{
		
		Dictionary<byte, object> eventData = new Dictionary<byte, object> ();
		
		eventData.Add (Parameter.ActionInfo, invitedUserId);//invited userid
		eventData.Add (Parameter.Username, gameManager.pinfo.Username);
		eventData.Add (Parameter.Notification, gameManager.roomname); 
		eventData.Add (Parameter.GameType, gameManager.gameType); 
		eventData.Add (Parameter.GameValue, gameManager.gameVal); 
		eventData.Add (Parameter.DiceNum,-24);

		I.loadBalancingPeer.OpCustom (OperationCode.InvitePlayer, eventData, true);
	}
}
