/// <summary>
/// Operation codes as ConnectionManager names them, joined to the values in
/// MakingMoneyOperationCode. CreateRoom and JoinRoom are the codes Photon's OpCreateRoom and
/// OpJoinRoom send; InvitePlayer takes a code that list leaves free.
/// </summary>
public class OperationCode
{
    public const byte CreateRoom = 227;
    public const byte JoinRoom = 226;
    public const byte ProductDetailsTransfer = MakingMoneyOperationCode.GameInitialOp;
    public const byte StopTimers = MakingMoneyOperationCode.StopTimers;
    public const byte TurnChange = MakingMoneyOperationCode.PlayerTookAction;
    public const byte ActionWithoutTurnChange = MakingMoneyOperationCode.PlayerTookActionNoTurnChange;
    public const byte CardAction = MakingMoneyOperationCode.CardAction;
    public const byte EvaluateSuperSale = MakingMoneyOperationCode.EvaluateSuperSale;
    public const byte EvaluateNationalShipping = MakingMoneyOperationCode.EvaluateNationalShipping;
    public const byte UpdateTradeDirection = MakingMoneyOperationCode.UpdateTradeDirection;
    public const byte EvaluateMasterClearing = MakingMoneyOperationCode.EvaluateMasterClearing;
    public const byte EvaluateTax = MakingMoneyOperationCode.EvaluateTax;
    public const byte EvaluateInsurence = MakingMoneyOperationCode.EvaluateInsurence;
    public const byte UpdateInflationrate = MakingMoneyOperationCode.UpdateInflationRate;
    public const byte MoveOperation = MakingMoneyOperationCode.MoveTokens;
    public const byte Forex_rate_exchange = MakingMoneyOperationCode.forexRateChange;
    public const byte SkillLevelUpdate = MakingMoneyOperationCode.SkillUpdate;
    public const byte SkipTurn = MakingMoneyOperationCode.PlayerTurnComplete;
    public const byte InvitePlayer = MakingMoneyOperationCode.AdditionOp;
}
