/*
 * Holds compile-time constants shared across the game. They cover validation and dialog texts,
 * network response messages, sharing texts, leaderboard labels, two server endpoints and
 * identifier strings. Because each value is const, it is copied into any compiled code that uses
 * it. Changing one therefore requires rebuilding every assembly that references it. The class has
 * no state and no methods.
 */
using UnityEngine;

static public class ConstData
{
	/// <summary>
	/// Each validation text begins with a double asterisk, and that asterisk is part of the
	/// displayed string.
	/// </summary>
	public const string EmailValid= "**PLEASE ENTER A VALID EMAIL";
	public const string PasswordValid= "**PLEASE ENTER A VALID PASSWORD";
	public const string RePasswordValid= "**PASSWORD AND RE-PASSWORD DOES NOT MATCH";
	public const string UsernameValid= "**PLEASE ENTER A VALID USERNAME";
	public const string CountryValid= "**PLEASE SELECT A COUNTRY";


	public const string CountryName= "COUNTRY";
	public const string LocalCurrencyName = "LOCAL CURRENCY";
	public const string ForeignCurrencyName = "FOREIGN CURRENCY";


	/// <summary>
	/// The counts of 18 import and 18 export products exist only inside this text. No constant here
	/// holds them, so changing them means editing the string.
	/// </summary>
	public const string SelectedCardError="** PLEASE SELECT 18 IMPORT AND 18 EXPORT PRODUCTS";

	/// <summary>
	/// This is the only float constant in the class; every other member is a string.
	/// </summary>
	public const float animtime = 0.3f;


	//error and response message
	public const string Internetconnectiontitle = "ERROR";
	public const string PasswordMessagetitle="SEND SUCCESSFUL";
	public const string Internetconnectionmessage="UNABLE TO CONNECT TO THE INTERNET...";
	public const string Internetconnectionbutton="OKAY";
	public const string MessageTitle="MESSAGE";
	public const string LogoutMessage="ARE YOU SURE WANT TO LOGOUT ?";
	public const string LeaveGameMessage="ARE YOU SURE WANT TO LEAVE THIS GAME?";
	public const string CommonMessage="SOMETHING WENT WRONG PLEASE TRY AGAIN.";
	public const string ServerDisconnect="DISCONNECTED BY SERVER";
	public const string BuyingZoneLeft="NO ACTIVITY IN BUYING ZONE";
	public const string Okaybutton="OKAY";
	public const string Cancelbutton="CANCEL";
	/// <summary>
	/// Unlike the surrounding upper-case texts, this one is mixed case.
	/// </summary>
	public const string InvalidParameters="Invalid Parameters";

	//Photon Response
	public const string CreatedGame="GAME CREATED";
	public const string JoinedGame="GAME JOINED";
	public const string CanNotConnect="CAN NOT CONNECT";
	public const string GameCreateFailed="CREATING GAME FAILED";
	public const string GameJoinFailed="JOINING GAME FAILED";
	public const string GameStartFailedTitle="CAN NOT START YET";
	/// <summary>
	/// The trailing space is part of the value and appears in any concatenation.
	/// </summary>
	public const string GameStartFailedMessage="NOT ENOUGH PLAYER TO START THE GAME ";


	//NationalShipping Response
	public const string ExpressShippersMessage="Thank You for Using Express Shippers, please proceed to Master Clearing";
	public const string NationalShippingMessage="Thank You for Using National Shipping, You have shipped one of your containers free.";
	public const string ExpressClearingMessage = "Thank You for Express Clearing Services, Good luck in the sale of your products";


	//Money Zone Response
	public const string ImportMessage="CONTINUE IN IMPORT DIRECTION OF TRADE OR CHOOSE ANOTHER";
	public const string ExportMessage="CONTINUE IN EXPORT DIRECTION OF TRADE OR CHOOSE ANOTHER";


	//Buying Zone Response
	public const string BuyingWarningMessage="NOT ENOUGH MONEY TO BUY";
	public const string ShippingWarningMessage="ALREADY PAID FOR SHIPPING";
	public const string ClearingWarningMessage="ALREADY PAID FOR CLEARING";

	//social share message
	public const string Investmentsocialsharemessage="I just closed an investment deal and bought GRAND PLAZA HOTEL for $20,000,000";
	/// <summary>
	/// The leading and trailing spaces are part of the value, so text placed before or after it is
	/// already spaced.
	/// </summary>
	public const string Marketmaxsocialsharemessage=" I just hit a big deal on making money ";


	public const string testRoomName = "Room1";
	/// <summary>
	/// Both endpoints are host:port strings on the same port, 5055.
	/// </summary>
	public const string LocalNetworkIP="192.168.1.40:5055";
	public const string AmazonNetworkIP="game-server.example:5055";


	//leaderboard
	public const string Leaderboard0="CURRENT BEST GAME";
	public const string Leaderboard1="RESERVE ACCOUNT";
	public const string Leaderboard2="LEADING CURRENCY";


	//SharintContent
	public const string AppShareSubject="Making Money™";
	/// <summary>
	/// The text ends with two newlines, so anything appended to it starts after a blank line.
	/// </summary>
	public const string AppShare="Making Money™ the App Have you got it? Download Now! It’s Free!!\n\n";


	/// <summary>
	/// These reverse-domain identifier strings share one prefix. The numeric suffix of each
	/// constant name matches the suffix of its value.
	/// </summary>
	public const string Portfolio40="com.garrania.makingmoney.portfolio40";
	public const string Portfolio30="com.garrania.makingmoney.portfolio30";
	public const string Portfolio20="com.garrania.makingmoney.portfolio20";
	public const string Portfolio10="com.garrania.makingmoney.portfolio10";

	public const string VirtualCurrency10="com.garrania.makingmoney.virtualcurrency10";
	public const string VirtualCurrency5="com.garrania.makingmoney.virtualcurrency5";
	public const string VirtualCurrency3="com.garrania.makingmoney.virtualcurrency3";
	//wihtdrawal
	public const string Withdrawal100="com.garrania.makingmoney.withdrawal100";
	public const string Withdrawal80="com.garrania.makingmoney.withdrawal80";
	public const string Withdrawal60="com.garrania.makingmoney.withdrawal60";
	public const string Withdrawal40="com.garrania.makingmoney.withdrawal40";
	public const string Withdrawal20="com.garrania.makingmoney.withdrawal20";

	//Password
	public const string CommonPassword = "YOUR_COMMON_PASSWORD";

}
