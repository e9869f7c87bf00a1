/// <summary>
/// Byte identifiers for the operations the game can request, one constant per operation. Values run
/// from 99 to 127 and are all distinct, with 100 and 103 unused. The values 99, 101, 102 and 104
/// also appear as parameter codes, so a code means something only together with the table it comes
/// from.
/// </summary>
internal class MakingMoneyOperationCode
{
    public const byte SetDice = 99;
    public const byte AdditionOp = 101;
    public const byte GameInitialOp = 102;
    public const byte PlayerTurnComplete = 104;
    public const byte userDataReceived = 105;
    public const byte requestUserData = 106;
    public const byte PlayerTookAction = 107;
    public const byte StartDiceTimer = 108;
    public const byte StartGame = 109;
    public const byte MoveTokens = 110;
    public const byte CardAction = 111;
    public const byte StopTimers = 112;
    public const byte PlayerTookActionNoTurnChange = 113;
    public const byte EvaluateSuperSale = 114;
    public const byte EvaluateTax = 115;
    public const byte ApplyProspectCard = 116;
    public const byte ApplyBusinessCard = 117;
    public const byte SaveBusinessCard = 118;
    public const byte EvaluateInsurence = 119;
    public const byte EvaluateMasterClearing = 120;
    public const byte EvaluateNationalShipping = 121;
    public const byte UpdateTradeDirection = 122;
    public const byte UpdateInflationRate = 123;
    public const byte GetPlayerList = 124;
    public const byte AddAIPlayer = 125;
    public const byte forexRateChange = 126;
    public const byte SkillUpdate = 127;
}
