/// <summary>
/// Byte keys naming parameter values such as player data, card details, currency amounts, rates and
/// game-over data. Values run from 51 to 104 and each appears exactly once, though not in
/// declaration order: GameInitialPE is 53 while its neighbours are 52 and 54, and GameInitialPI
/// sits at 96 further down. Because every value in the range is taken, a new parameter needs a
/// value outside 51 to 104 to stay unique. The values 99, 101, 102 and 104 also occur among the
/// operation codes, so keys and operation codes cannot share one lookup table.
/// </summary>
internal class MakingMoneyParamterCode
{
    public const byte AdditionP = 51;
    public const byte PlayerinfoP = 52;
    public const byte PlayerIndex = 54;
    public const byte DiceRequestParam = 55;
    public const byte DiceNumber = 56;
    public const byte CardDetail = 57;
    public const byte GameInitialPE = 53;
    public const byte Import_Export = 58;
    public const byte local_currency = 59;
    public const byte foreign_currency = 60;
    public const byte capital = 61;
    public const byte cardType = 62;
    public const byte cardName = 63;
    public const byte companyName = 64;
    public const byte price = 65;
    public const byte actionRequried = 66;
    public const byte containers = 67;
    public const byte profitMargin = 68;
    public const byte shipperType = 69;
    public const byte clearingType = 70;
    public const byte playerId = 71;
    public const byte gameType = 72;
    public const byte status = 73;
    public const byte avatarID = 74;
    public const byte totalAmount = 75;
    public const byte nextCardDetails = 76;
    public const byte spent = 77;
    public const byte received = 78;
    public const byte productList = 79;
    public const byte username = 80;
    public const byte taxCard = 81;
    public const byte superSaleCard = 82;
    public const byte investmentCount = 83;
    public const byte businessIntelligenceCount = 84;
    public const byte prospectCount = 85;
    public const byte InterestRate = 86;
    public const byte GBOT = 87;
    public const byte InflationRate = 88;
    public const byte forexRate = 89;
    public const byte canSaveCard = 90;
    public const byte favorable = 91;
    public const byte message = 92;
    public const byte ActionType = 93;
    public const byte PriceChange = 94;
    public const byte TurnChange = 95;
    public const byte GameInitialPI = 96;
    public const byte insurenceCard = 97;
    public const byte masterClearingCard = 98;
    public const byte nationalShippingCard = 99;
    public const byte gameEndAmount = 100;
    public const byte GameOverData = 101;
    public const byte vcurrency = 102;
    public const byte reservedAmount = 103;
    public const byte GameOverReason = 104;
}
