/// <summary>
/// Event codes of the game server as ConnectionManager names them, joined to the values in
/// MakingMoneyEventCode. LastActionInfo and PostMoveOperation take codes that list leaves free.
/// </summary>
public class EventCode
{
    /// <summary>
    /// Each constant takes the value of a MakingMoneyEventCode constant, and that value must fit in
    /// a byte for this to compile.
    /// </summary>
    public const byte PlayerInfoSent = MakingMoneyEventCode.PlayerInfoUpdate;
    public const byte GameStart = MakingMoneyEventCode.GameStart;
    public const byte ReadyToPlay = MakingMoneyEventCode.ReadyToStart;
    public const byte TurnChange = MakingMoneyEventCode.TurnChange;
    public const byte PlayerMove = MakingMoneyEventCode.MoveToken;
    public const byte TimedOut = MakingMoneyEventCode.TimeOut;
    public const byte UpdatePlayerAmount = MakingMoneyEventCode.PlayerAmountUpdate;
    /// <summary>
    /// The product list update arrives here under the name PlayerCardsRefresh.
    /// </summary>
    public const byte PlayerCardsRefresh = MakingMoneyEventCode.PlayerProductListUpdate;
    /// <summary>
    /// The investment update arrives under the name InvestmentCardCount.
    /// </summary>
    public const byte InvestmentCardCount = MakingMoneyEventCode.PlayerInvestmentUpdate;
    public const byte LastActionInfo = MakingMoneyEventCode.AdditionEv;
    /// <summary>
    /// A completed round is sent under the name GameSatisticsSent.
    /// </summary>
    public const byte GameSatisticsSent = MakingMoneyEventCode.RoundComplete;
    public const byte ForexUpdate = MakingMoneyEventCode.ForexrateUpdate;
    public const byte Notification = MakingMoneyEventCode.Notification;
    public const byte GameOver = MakingMoneyEventCode.GameEnd;
    /// <summary>
    /// A bankruptcy is sent under the name DisconnectPlayer; code that switches on EventCode sees
    /// it only under this name.
    /// </summary>
    public const byte DisconnectPlayer = MakingMoneyEventCode.Bankrupted;
    public const byte AdvanceToMarketMax = MakingMoneyEventCode.AdvanceToMarketMax;
    public const byte SkillLevelChanges = MakingMoneyEventCode.SkillUpdateEvent;
    /// <summary>
    /// PostMoveOperation carries the same value as DiceDataReceived.
    /// </summary>
    public const byte PostMoveOperation = MakingMoneyEventCode.DiceDataReceived;
    public const byte UpdateTradeDirection = MakingMoneyEventCode.updateTradeDirection;
}
