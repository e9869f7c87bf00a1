/// <summary>
/// Byte identifiers for game events, running from 151 through 173 with no gaps or repeats, so each
/// value names exactly one event; these values lie above every operation code (99 to 127) and
/// parameter code (51 to 104) in the other tables, so no event code shares a value with either.
/// </summary>
internal class MakingMoneyEventCode
{
    public const byte AdditionEv = 151;
    public const byte PlayerInfoUpdate = 152;
    public const byte GameStart = 153;
    public const byte TurnChange = 154;
    public const byte DiceDataReceived = 155;
    public const byte TimeOut = 156;
    public const byte CardBought = 157;
    public const byte ReadyToStart = 158;
    public const byte MoveToken = 159;
    public const byte PlayerAmountUpdate = 160;
    public const byte PlayerProductListUpdate = 161;
    public const byte RoundComplete = 162;
    public const byte LeavingBuyingZone = 163;

    public const byte ForexrateUpdate = 164;
    public const byte ShowProspectCard = 165;
    public const byte Notification = 166;
    public const byte GameEnd = 167;
    public const byte AdvanceToMarketMax = 168;
    public const byte Bankrupted = 169;
    public const byte Inactivity = 170;
    public const byte updateTradeDirection = 171;

    public const byte PlayerInvestmentUpdate = 172;
    public const byte SkillUpdateEvent = 173;
}
