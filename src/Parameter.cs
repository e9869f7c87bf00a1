/// <summary>
/// Parameter keys as ConnectionManager names them, joined to the values in
/// MakingMoneyParamterCode. Keys sent together in one message are all distinct.
/// </summary>
public class Parameter
{
    /// <summary>
    /// Each key is copied from MakingMoneyParamterCode when this compiles, because these are const,
    /// so every name used there must be a constant that fits in a byte.
    /// </summary>
    public const byte Products = MakingMoneyParamterCode.GameInitialPE;
    public const byte ImportProduct = MakingMoneyParamterCode.GameInitialPI;
    public const byte Avtar = MakingMoneyParamterCode.avatarID;
    public const byte LocalCurrencyCode = MakingMoneyParamterCode.local_currency;
    public const byte ForeignCurrencyCode = MakingMoneyParamterCode.foreign_currency;
    public const byte Tradedirection = MakingMoneyParamterCode.Import_Export;
    /// <summary>
    /// ActionInfo reads and writes the entry under the key that MakingMoneyParamterCode names
    /// username, so a lookup by either name finds the same value.
    /// </summary>
    public const byte ActionInfo = MakingMoneyParamterCode.username;
    public const byte virtualcurrency = MakingMoneyParamterCode.vcurrency;
    public const byte skilllevel = MakingMoneyParamterCode.AdditionP;
    public const byte Userbalance = MakingMoneyParamterCode.capital;
    public const byte GameType = MakingMoneyParamterCode.gameType;
    public const byte GameValue = MakingMoneyParamterCode.gameEndAmount;
    public const byte LastCardDetails = MakingMoneyParamterCode.CardDetail;
    public const byte InflationRate = MakingMoneyParamterCode.InflationRate;
    public const byte PlayerDetails = MakingMoneyParamterCode.PlayerinfoP;
    /// <summary>
    /// Username and PlayerId are the same key, playerId. By the rule that keys in one message are
    /// distinct, a message holds at most one of them, and reading either constant returns that
    /// entry.
    /// </summary>
    public const byte Username = MakingMoneyParamterCode.playerId;
    public const byte PlayerType = MakingMoneyParamterCode.status;
    public const byte GameAmount = MakingMoneyParamterCode.totalAmount;
    public const byte PlayerId = MakingMoneyParamterCode.playerId;
    public const byte DiceNum = MakingMoneyParamterCode.DiceNumber;
    public const byte ActionType = MakingMoneyParamterCode.ActionType;
    public const byte FinalPosition = MakingMoneyParamterCode.PlayerIndex;
    public const byte investmentCount = MakingMoneyParamterCode.investmentCount;
    public const byte prospectCount = MakingMoneyParamterCode.prospectCount;
    public const byte businessIntelligenceCount = MakingMoneyParamterCode.businessIntelligenceCount;
    public const byte InterestRate = MakingMoneyParamterCode.InterestRate;
    public const byte productsInCard = MakingMoneyParamterCode.productList;
    public const byte Balance = MakingMoneyParamterCode.GBOT;
    public const byte forexdata = MakingMoneyParamterCode.forexRate;
    public const byte Notification = MakingMoneyParamterCode.message;
}
