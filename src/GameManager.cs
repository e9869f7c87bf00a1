using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the session: the local player's data (pinfo), the players of the room (otherPlayers,
/// the local one included, keyed by UserID), the game set-up, and the joins between the game
/// server's turn events and the screens. It binds ConnectionManager in Awake and pumps its
/// messages every frame.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public enum GameStatus
    {
        None,
        CreateGame,
        JoinGame
    }

    public enum ScreenManager
    {
        LoginScreen,
        PlayerProfileScreen,
        GameCreateScreen,
        GameJoinScreen,
        PlayerSelectionScreen,
        GamePlayScreen
    }

    /// <summary>
    /// gameType is sent to the game server as an int, so the game types are int constants: 0 plays
    /// to an amount of money (gameVal millions), 1 plays a number of rounds (gameVal rounds).
    /// </summary>
    public class GameType
    {
        public const int MTM = 0;
    }

    public enum LoginStatus
    {
        LoginWithEmail
    }

    public delegate void PlayerEvent(PlayerInfo player);
    public PlayerEvent playerAdded;
    public PlayerEvent playerStatusChanged;

    /// <summary>
    /// True while turns missed during a pause are replayed, when Dice only records the start of its
    /// timer. Nothing replays turns here, so it stays false.
    /// </summary>
    public static bool recoveringLostTurns = false;

    public PlayerInfo pinfo;
    public Dictionary<string, PlayerInfo> otherPlayers = new Dictionary<string, PlayerInfo>();
    public ConnectionManager connectionManager;

    public GameStatus gamestatus;
    public ScreenManager currentScreen;
    public LoginStatus loginstatus;

    public int maxPlayers;
    public int gameType;
    public int gameVal;
    public string roomname;
    public bool isGameStarted;
    public float interestRate;
    public double GBOT;

    public Text statusText;
    /// <summary>
    /// Seconds a player has for a turn; the turn rings and the dice timer run over this time.
    /// </summary>
    public float turnTime = 20f;

    const string ppLoginEmail = "LoginEmail";
    const string ppLoginPassword = "LoginPassword";

    int diceNumber;
    static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    void Awake()
    {
        if (Instance == null || Instance == this)
        {
            Instance = this;
            pinfo = new PlayerInfo();
            ConnectionManager.I.BindConnectionManager(this);
            ConnectionManager.I.onTurnChange = TurnChange;
            ConnectionManager.I.onMoveToken = MoveToken;
            ConnectionManager.I.onTimeOut = TimeOut;
            ConnectionManager.I.onNotificationReceived = NotificationReceived;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        ConnectionManager.I.Service();
    }

    public static bool IsInternetConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    #region Sprites
    /// <summary>
    /// The art is not part of the scripts; each picture is a blank sprite named after what it shows.
    /// </summary>
    static Sprite NamedSprite(string name)
    {
        Sprite sprite;
        if (!sprites.TryGetValue(name, out sprite))
        {
            sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            sprites.Add(name, sprite);
        }
        return sprite;
    }

    public Sprite AvtartSprite(int id)
    {
        return NamedSprite("Avatar " + id);
    }

    public static Sprite GetCountryIcon(string countryName)
    {
        return NamedSprite("Flag " + countryName);
    }

    public static Sprite GetCurrencyIcon(string currencyCode)
    {
        return NamedSprite("Currency " + currencyCode);
    }

    /// <summary>
    /// Both forms name the status server's state (0 online, 1 playing, 2 waiting, 3 offline), which
    /// the lobby rows hold as a Players.PlayerStatus and the refresh passes as an int.
    /// </summary>
    public Sprite PlayerStatusSprite(PlayerSelection.Players.PlayerStatus status)
    {
        return PlayerStatusSprite((int)status);
    }

    public Sprite PlayerStatusSprite(int status)
    {
        return NamedSprite("Status " + (StatusServer.STATUS)status);
    }
    #endregion

    #region Amounts
    /// <summary>
    /// Dollar amounts: "$1,234,567", or in millions "$ 1.23 M".
    /// </summary>
    public string GetAmountString(double amount, bool inMillions = false)
    {
        if (inMillions)
            return "$ " + (amount / 1000000).ToString("#,##0.##") + " M";
        return "$" + amount.ToString("#,##0");
    }

    /// <summary>
    /// A dollar amount in the player's local currency, e.g. "3,500 INR" (the callers pass inMillions
    /// false: these amounts are always shown whole).
    /// </summary>
    public string GetAmountString(double amount, PlayerInfo player, bool inMillions)
    {
        CountryAndCurrency.CountryCurrency local = CountryAndCurrency.countrycurrency[player.LocalCurrencyCode];
        return (amount * local.usdToLocal).ToString("#,##0") + " " + local.CurrecnyCode;
    }

    public string GetLocalAmountStringForPlayer(double amount, PlayerInfo player)
    {
        return GetAmountString(amount, player, false);
    }

    /// <summary>
    /// The local amount changed into the foreign currency at the player's forex rate (local units
    /// per foreign unit), so a new rate from the server shows here.
    /// </summary>
    public string GetAmountStringForPlayer(double amount, PlayerInfo player)
    {
        double foreignAmount = amount * CountryAndCurrency.countrycurrency[player.LocalCurrencyCode].usdToLocal / player.forexRateLocal;
        return foreignAmount.ToString("#,##0") + " " + CountryAndCurrency.countrycurrency[player.ForeignCurrencyCode].CurrecnyCode;
    }

    /// <summary>
    /// The player's game amount in both currencies. With refreshCurrencies the currency codes are
    /// first taken again from the currency indexes the game server confirmed.
    /// </summary>
    public string PlayerAmountFill(bool refreshCurrencies)
    {
        if (refreshCurrencies)
        {
            pinfo.LocalCurrency = CountryAndCurrency.countrycurrency[pinfo.LocalCurrencyCode].CurrecnyCode;
            pinfo.ForeignCurrency = CountryAndCurrency.countrycurrency[pinfo.ForeignCurrencyCode].CurrecnyCode;
        }
        return GetLocalAmountStringForPlayer(pinfo.gameAmount, pinfo) + "\n" + GetAmountStringForPlayer(pinfo.gameAmount, pinfo);
    }
    #endregion

    #region Login
    public string GetLoginEmail()
    {
        return PlayerPrefs.HasKey(ppLoginEmail) ? PlayerPrefs.GetString(ppLoginEmail, null) : null;
    }

    /// <summary>
    /// The typed password is not kept: the remembered one is empty, so a remembered login is sent
    /// without a password; it is null when no login is remembered.
    /// </summary>
    public string GetLoginPassword()
    {
        return PlayerPrefs.HasKey(ppLoginPassword) ? PlayerPrefs.GetString(ppLoginPassword, null) : null;
    }

    public void SetLoginStatus()
    {
        PlayerPrefs.SetString(ppLoginEmail, pinfo.UserID);
        PlayerPrefs.SetString(ppLoginPassword, string.Empty);
    }

    public void RemoveLoginStatus()
    {
        PlayerPrefs.DeleteKey(ppLoginEmail);
        PlayerPrefs.DeleteKey(ppLoginPassword);
    }
    #endregion

    #region Player data
    /// <summary>
    /// A new player: the e-mail is the UserID, the local currency is the country's, and the
    /// foreign currency starts as US dollars (euros for the United States).
    /// </summary>
    public void PlayerCreate(string username, string email, string country)
    {
        pinfo = new PlayerInfo();
        pinfo.Username = username;
        pinfo.UserID = email;
        pinfo.country = country;
        pinfo.skilllevel = PlayerInfo.SkillLevel.APPRENTICE;
        pinfo.LocalCurrencyCode = CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.Equals(country));
        pinfo.LocalCurrency = CountryAndCurrency.countrycurrency[pinfo.LocalCurrencyCode].CurrecnyCode;
        pinfo.ForeignCurrency = pinfo.LocalCurrency == "USD" ? "EUR" : "USD";
        pinfo.ForeignCurrencyCode = CountryAndCurrency.countrycurrency.FindIndex(x => x.CountryName.Equals(pinfo.ForeignCurrency == "USD" ? "UNITED STATES OF AMERICA" : "BELGIUM"));
        pinfo.forexRateLocal = CountryAndCurrency.countrycurrency[pinfo.LocalCurrencyCode].usdToLocal;
        pinfo.forexRateForeign = CountryAndCurrency.countrycurrency[pinfo.ForeignCurrencyCode].usdToLocal;
    }

    public void PlayerAvatarId(int id)
    {
        pinfo.AvtarId = id;
    }

    /// <summary>
    /// Saves the player's data, then the score figures (UpdatePlayerScoreOnly sends only the latter).
    /// Callers watch WebService.onDataUpdated for the answer.
    /// </summary>
    public void UpdatePlayerInfo()
    {
        WebService.instance.UpdateData(pinfo.UserID, pinfo.GetJSON());
        UpdatePlayerScoreOnly();
    }

    public void UpdatePlayerScoreOnly()
    {
        WebService.instance.UpdateScore(pinfo.uniqueUserId, (int)pinfo.skilllevel, pinfo.Currentnetworth, pinfo.LocalCurrencyCode, pinfo.Username, pinfo.AvtarId, pinfo.BestScore);
    }
    #endregion

    #region Game set-up
    public void SetCreateGameSelection(int noOfPlayers, string localCurrency, string foreignCurrency, string gameTypeName, int gameTypeValue, string tradeDirection, List<ProductManager.Product> exportProducts, List<ProductManager.Product> importProducts)
    {
        maxPlayers = noOfPlayers;
        gameType = gameTypeName == "AmountofMoney" ? GameType.MTM : 1;
        gameVal = gameTypeValue;
        SetJoinGameSelection(tradeDirection, exportProducts, importProducts);
    }

    public void SetJoinGameSelection(string tradeDirection, List<ProductManager.Product> exportProducts, List<ProductManager.Product> importProducts)
    {
        pinfo.tradedirection = (PlayerInfo.TradeDirection)Enum.Parse(typeof(PlayerInfo.TradeDirection), tradeDirection, true);
        pinfo.ExportProduct = exportProducts;
        pinfo.ImportProduct = importProducts;
    }

    public void UpdatePlayerStatus(string userId, PlayerInfo.PlayerStatus status)
    {
        UpdatePlayerStatus(userId, status, -1, null);
    }

    /// <summary>
    /// A player the room did not have is added and announced through playerAdded; a known one gets
    /// its new status through playerStatusChanged. A player who leaves before the game starts frees
    /// the seat.
    /// </summary>
    public void UpdatePlayerStatus(string userId, PlayerInfo.PlayerStatus status, int avatarId, string name)
    {
        PlayerInfo player;
        if (!otherPlayers.TryGetValue(userId, out player))
        {
            if (status == PlayerInfo.PlayerStatus.Leave)
                return;
            player = new PlayerInfo();
            player.UserID = userId;
            player.Username = name;
            player.AvtarId = avatarId;
            player.status = status;
            otherPlayers.Add(userId, player);
            if (playerAdded != null)
                playerAdded(player);
            return;
        }
        player.status = status;
        if (avatarId >= 0)
            player.AvtarId = avatarId;
        if (name != null)
            player.Username = name;
        if (status == PlayerInfo.PlayerStatus.Leave && !isGameStarted)
            otherPlayers.Remove(userId);
        if (playerStatusChanged != null)
            playerStatusChanged(player);
    }
    #endregion

    #region Play
    /// <summary>
    /// Starts the ring of whoever is on turn. On the local player's turn the die gets the number the
    /// server drew, and its button and timer come on.
    /// </summary>
    void TurnChange(string playerID, int diceNum, Dictionary<byte, object> data, bool actionRequired)
    {
        GameScreenManager.Instance.PlayerTurnSet(playerID, turnTime);
        if (playerID != pinfo.UserID)
            return;
        diceNumber = diceNum;
        GameScreenManager.Instance.myTurnStartUTCTime = DateTime.UtcNow;
        Dice.Instance.onDiceRollComplete = DiceRollComplete;
        Dice.Instance.SetDiceNumber(diceNum);
        Dice.Instance.Dicebtn_button.interactable = true;
        Dice.Instance.StartDiceAnimationofTimer(turnTime);
        SoundManager.instance.PlayerTurnBeep();
    }

    /// <summary>
    /// The die has landed: the board zooms again (the roll switched Zoom off), the move is sent, and
    /// the server moves the token on every client.
    /// </summary>
    void DiceRollComplete()
    {
        Dice.Instance.zoomScript.enabled = true;
        ConnectionManager.I.onMoveConfirmed = () => Debug.Log("Move of " + diceNumber + " confirmed");
        ConnectionManager.I.SendMoveOperation(diceNumber);
    }

    void MoveToken(string player, int steps, int finalPos)
    {
        PlayerCounterMovement.instance.MoveToken(player, steps, finalPos);
    }

    /// <summary>
    /// Called when the local player's token has stopped. Passing or landing on the start box lets
    /// the player choose the trade direction again. After the turn's own move the inflation rate is
    /// asked for again and the turn is handed on, unless the game ended during the turn.
    /// </summary>
    public void LocalTokenMoved(bool passedStart, bool ownMove)
    {
        if (passedStart)
        {
            GameScreenManager.Instance.TurnChangepopupOpen();
        }
        if (ownMove && !ShowHeldGameOver())
        {
            ConnectionManager.I.SendUpdateInflationRateOp();
            ConnectionManager.I.PlayerTookAction();
        }
    }

    void TimeOut()
    {
        Dice.Instance.StopDiceTimer();
        GameScreenManager.Instance.StopPlayerTurnAnimation();
        ShowHeldGameOver();
    }

    /// <summary>
    /// ConnectionManager holds back the end of a rounds game that comes during the local player's
    /// turn (keeping gameoverdata until it is shown); it is shown once that turn ends.
    /// </summary>
    bool ShowHeldGameOver()
    {
        if (isGameStarted || ConnectionManager.I.gameoverdata == null)
            return false;
        ConnectionManager.I.onGameOverAction();
        return true;
    }

    void NotificationReceived(string message)
    {
        GameScreenManager.Instance.StatusTextUpdate(message);
    }

    public void ForexRateExchange()
    {
        ConnectionManager.I.SendForexRateExchange();
    }

    /// <summary>
    /// Invoked by name five seconds after a trade direction update unless the server answered.
    /// </summary>
    void UpdateTradeDirectionTimeout()
    {
        Debug.Log("Trade direction update not answered");
        ConnectionManager.I.updatingTradeDirection = false;
    }
    #endregion
}
