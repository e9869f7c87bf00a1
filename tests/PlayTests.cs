/*
 * These tests play whole games through the client against the test servers reached through
 * Game.Servers, driving the screen with Do commands and reading it back with Show and Shows. Every
 * test first calls Login, directly or through Start or StartWith, which sets the shared game and
 * me fields the other helpers read. Inputs from the server side are injected with Send and
 * SendAmount. Messages the player's client sent are checked through Received and LastReceived.
 * Two-player tests also drive an OtherPlayer client, disposed by the using block when the test
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Playing a game to its end.</summary>
    public class PlayTests
    {
        /// <summary>
        /// The client under test; set by Login and used by every helper, so no helper works before
        /// Login.
        /// </summary>
        Game game;
        /// <summary>
        /// The player's user id returned by Game.Seed, used both to read the screen and to address
        /// server events and received messages.
        /// </summary>
        string me;

        /// <summary>
        /// The game server instance the tests inject events into and read rooms from.
        /// </summary>
        static global::Servers.GameServer Server { get { return Game.Servers.Game; } }

        /// <summary>A player the web API holds (INDIA, INR), logged in and connected.</summary>
        void Login(string name = "alice")
        {
            me = Game.Seed(name);
            game = new Game();
            game.Connect(me);
        }

        /// <summary>A game of seats up to the lobby, exporting (the board shows the export products).</summary>
        void CreateGame(int seats, string gameType = "GameofRound", int rounds = 3)
        {
            // The trade direction is always "Export" here, so the board starts with the export
            // products.
            game.CreateGame(me, seats, gameType, rounds, "Export");
        }

        /// <summary>A started game of the player and computer players, created as the player does.</summary>
        void Start(int computers = 1, int rounds = 3, string gameType = "GameofRound")
        {
            Login();
            game.Play(me, computers, gameType, rounds, "Export");
        }

        /// <summary>
        /// A started game of three seats: the player, a computer player, then a second human (other,
        /// logging in as guest), invited from the lobby and joined through its invitation and join
        /// screen. (Seeding guest first starts the servers, whose settings other inherits.)
        /// </summary>
        void StartWith(OtherPlayer other, string guest)
        {
            Login();
            // The guest logs in before the game is created so it is connected and listed when the
            // lobby is shown.
            other.Login(game, guest);
            CreateGame(3);
            game.AddComputer();
            // The guest must appear in the lobby's player list before it can be clicked to invite
            // it.
            game.Until(() => game.Shows("AllPlayerContent", guest), "the second player in the list");
            game.Do("click AllPlayerContent/" + guest);
            game.Until(() => other.Shows("GenericPopup", "GAME REQUEST"), "the invitation");
            other.AcceptAndJoin(game);
            // The guest is seated third, after the computer added above, which fixes the turn
            // order player, computer, guest.
            game.StartGame();
        }

        /// <summary>Waits for the other player's game screen.</summary>
        void GameScreenOf(OtherPlayer other)
        {
            game.Until(() => other.Shows("Canvas", "GameScreen alpha=1"), "the second player's game screen");
        }

        /// <summary>
        /// Newlines in a product name are turned into a backslash and n, the way the shown screen
        /// text writes them (see "INR\\n" below), so the name can be matched inside Show output.
        /// </summary>
        static string Name(ProductManager.Product product)
        {
            return ProductManager.ProductNameList[product.index].Replace("\n", "\\n");
        }

        /// <summary>The computer player seated after the player.</summary>
        string Computer { get { return Server.FindRoom(GameManager.Instance.roomname).Players[1].UserId; } }

        /// <summary>
        /// The dice button shows as "[button]" only when enabled; on other turns it reads "[button
        /// disabled]", which this exact match excludes.
        /// </summary>
        bool MyTurn { get { return game.Shows("DiceButton", "DiceButton [button]"); } }

        /// <summary>
        /// Counts the messages with this operation code that the player's client has sent so far;
        /// tests wait for it to reach 1 before reading LastReceived.
        /// </summary>
        int Received(byte op)
        {
            return Game.Received(me, op).Count;
        }

        /// <summary>
        /// Returns the parameters of the most recent such message; it needs at least one, so it is
        /// only called after Received has reached 1.
        /// </summary>
        Dictionary<byte, object> LastReceived(byte op)
        {
            return Game.Received(me, op).Last();
        }

        [Theory]
        [InlineData("GameofRound", "RoundsText \"3\"", "ToWin")]
        [InlineData("AmountofMoney", "ToWinText \"$ 2 M\"", "Rounds")]
        public void StartShowsTheBoardTheSlotsTheTokensAndTheGoal(string gameType, string goal, string hidden)
        {
            Start(1, 3, gameType);
            // Zooming in is needed because the card names on the board show only zoomed in.
            game.Do("doubletap BoardImage");
            game.Wait(0.5f);
            string board = game.Show("MyCard");
            List<ProductManager.Product> export = GameManager.Instance.pinfo.ExportProduct;
            // Board slot 1 holds export product 10 and slot 74 holds export product 14.
            Assert.Contains("Card1 \"" + Name(export[10]) + "\"", board);
            Assert.Contains("Card74 \"" + Name(export[14]) + "\"", board);
            string players = game.Show("Players");
            Assert.Contains(me + " image=Avatar 0", players);
            Assert.Contains("Computer", players);
            Assert.DoesNotContain("Player2", players);
            // Box0 is the start box, where the player's and the computer's tokens begin; its shown
            // text is expected to have three lines.
            Assert.Equal(3, game.Show("Box0").Split('\n').Length);
            string screen = game.Show("GameScreen");
            Assert.Contains(goal, screen);
            // The other goal's element is checked against its exact form as a bare line (two-space
            // indent, name, newline), so the rounds game hides ToWin and the money game hides
            // Rounds.
            Assert.DoesNotContain("  " + hidden + "\n", screen);
        }

        [Fact]
        public void ATurnRollsAndEveryClientMovesTheToken()
        {
            string guest = Game.Seed("bob");
            using (OtherPlayer other = new OtherPlayer())
            {
                StartWith(other, guest);
                // The room is read once so later polls can look it up again by name and see the
                // computer's position change.
                Servers.GameRoom room = Server.FindRoom(GameManager.Instance.roomname);
                string computer = Computer;
                Assert.True(MyTurn);
                game.Wait(0.5f);
                // Half a second into the turn the dice timer fill is expected between 0.01 and
                // 0.09, showing it is running.
                Assert.Matches("DiceTimer fill=0\\.0[1-9]", game.Show("GameScreen"));
                // The room's die value is read before the click so the move message and the
                // token's box can be checked against it.
                int dice = room.Dice;
                game.Do("click DiceButton");
                game.Until(() => Received(OperationCode.MoveOperation) == 1, "the move");
                Assert.Equal(dice, LastReceived(OperationCode.MoveOperation)[Parameter.DiceNum]);
                GameScreenOf(other);
                Assert.Contains("DiceButton [button disabled]", other.Do("show GameScreen"));
                // Both clients must show the player's token on the box numbered by the die, e.g. a
                // roll of 4 puts it on Box4.
                game.Until(() => game.Shows("Box" + dice, me) && other.Shows("Box" + dice, me), "my token on its box on both clients");

                // A position above 0 means the computer has moved off the start box.
                game.Until(() => Server.FindRoom(room.Name).Players[1].Position > 0, "the computer's move");
                string box = "Box" + Server.FindRoom(room.Name).Players[1].Position;
                game.Until(() => game.Shows(box, computer) && other.Shows(box, computer), "the computer's token on both clients");
                // After the computer moves, the turn passes to the guest, the third seat.
                game.Until(() => other.Shows("DiceButton", "DiceButton [button]"), "the second player's turn");
                Assert.Contains("DiceButton [button disabled]", game.Show("GameScreen"));
            }
        }

        [Fact]
        public void ATimedOutTurnStopsTheTimersAndPassesOn()
        {
            Start();
            // Real time is used here because the turn has to time out on its own clock; at the
            // start of the turn the ring's fill reads 0.0.
            game.Until(() => MyTurn && game.Shows("Players/" + me, "TurnRing fill=0.0"), "my turn's timers", realTime: true);
            string computer = Computer;
            game.Until(() => !ConnectionManager.I.isMyTurn, "the time out", realTime: true);
            Assert.Contains("DiceButton [button disabled]", game.Show("GameScreen"));
            // After the time out the dice timer is expected at exactly 0, which the trailing
            // newline pins down.
            Assert.Contains("DiceTimer fill=0\n", game.Show("GameScreen"));
            Assert.EndsWith("TurnRing fill=0", game.Show("Players/" + me));
            game.Until(() => game.Shows("Players/" + computer, "TurnRing fill=0.0"), "the computer's turn ring", realTime: true);
            // No move was sent, since the die was never clicked.
            Assert.Equal(0, Received(OperationCode.MoveOperation));
        }

        /// <summary>
        /// Sends an event from the game server to the player's client, standing in for what the
        /// server's rules would send.
        /// </summary>
        void Send(byte code, Dictionary<byte, object> parameters)
        {
            Server.SendEvent(me, code, parameters);
        }

        /// <summary>An amount update (of the player, or of who) as the real rules send one.</summary>
        void SendAmount(double amount, float interestRate = 0, int cards = 0, string who = null)
        {
            // A null who targets the player; the single cards value fills all three card counts.
            Send(EventCode.UpdatePlayerAmount, new Dictionary<byte, object>
            {
                { Parameter.GameAmount, amount }, { Parameter.virtualcurrency, 0.0 }, { Parameter.Username, who ?? me }, { Parameter.InterestRate, interestRate },
                { Parameter.investmentCount, cards }, { Parameter.prospectCount, cards }, { Parameter.businessIntelligenceCount, cards }
            });
        }

        [Fact]
        public void PassingStartOffersTheOtherTradeDirection()
        {
            Start(1, 3);
            game.Do("click DiceButton");
            // The computer's turn has to come before the player is placed, so the next roll of the
            // player starts from box 74.
            game.Until(() => !ConnectionManager.I.isMyTurn, "the computer's turn");
            Game.AdvanceTo(me, 74);
            game.Until(() => game.Shows("Box74", me) && MyTurn, "my token on box 74 and my turn");
            // Being on box 74 alone does not raise the popup; the next roll, which passes start,
            // does.
            Assert.False(game.Shows("GameScreen", "TurnChangePopup"));
            game.Do("click DiceButton");
            game.Until(() => game.Shows("GameScreen", "TurnChangePopup"), "the trade direction popup");
            string popup = game.Show("TurnChangePopup");
            Assert.Contains("TurnChangeMessage \"CONTINUE IN EXPORT DIRECTION OF TRADE OR CHOOSE ANOTHER\"", popup);
            // 83.20 is the player's starting forex rate, the same 83.2 the forex exchange reports
            // below.
            Assert.Contains("TurnChangeForexRate \"83.20 /\"", popup);
            Assert.Contains("EXPORT [on]", popup);
            game.Do("set IMPORT on");
            game.Do("click TurnChangeOkButton");
            // The card names show only zoomed in, and rolling the die switched zooming off.
            Assert.Equal(ProductManager.ProductNameList[GameManager.Instance.pinfo.ImportProduct[10].index], Game.Find<Text>("Card1").text);
            game.Until(() => Received(OperationCode.UpdateTradeDirection) == 1, "the direction");
            // The chosen direction goes to the server as the byte value of the TradeDirection
            // enum.
            Assert.Equal((byte)PlayerInfo.TradeDirection.IMPORT, LastReceived(OperationCode.UpdateTradeDirection)[Parameter.Tradedirection]);
            Assert.False(game.Shows("GameScreen", "TurnChangePopup"));
        }

        [Fact]
        public void ForexRatesAmountsNotificationsAndAdvanceReachTheScreen()
        {
            Start(1, 3);
            game.Do("click ForexButton");
            game.Until(() => Received(OperationCode.Forex_rate_exchange) == 1, "the exchange");
            // The exchange reports the player's starting rate of 83.2.
            Assert.Equal(83.2, LastReceived(OperationCode.Forex_rate_exchange)[Parameter.forexdata]);
            Dictionary<byte, object> rate = new Dictionary<byte, object> { { Parameter.forexdata, new double[] { 100.0 } }, { Parameter.Username, me } };
            // The update carries an array of per-player entries, each with its rate array and user
            // name.
            Send(EventCode.ForexUpdate, new Dictionary<byte, object> { { Parameter.PlayerDetails, new[] { rate } } });
            // With the rate set to 100, the INR figure stays 83,200,000 while USD becomes
            // 83,200,000 / 100 = 832,000.
            game.Until(() => game.Shows("PlayerAmount", "83,200,000 INR\\n832,000 USD"), "the new rate");

            SendAmount(2000000, 7.5f);
            // An amount of 2,000,000 at the starting 83.2 gives 166,400,000 INR, and at the new
            // rate 100 gives 166,400,000 / 100 = 1,664,000 USD.
            game.Until(() => game.Shows("PlayerAmount", "166,400,000 INR\\n1,664,000 USD"), "the new amount");
            // The interest rate text is checked only after a pause of 1.5 seconds.
            game.Wait(1.5f);
            Assert.Contains("InterestRate \"7.50%\"", game.Show("GameScreen"));
            // A negative rate turns the interest ring, not the inflation ring, red and anticlockwise.
            SendAmount(2000000, -2f);
            game.Until(() => GameManager.Instance.interestRate == -2f, "the negative rate");
            Assert.False(Game.Find<Image>("InterestImage").fillClockwise);
            Assert.Equal(Color.red, Game.Find<Image>("InterestImage").color);
            Assert.True(Game.Find<Image>("InflationImage").fillClockwise);

            // Rolling makes the client ask for the inflation rate, whose answer is shown as 3%
            // after the wait.
            game.Do("click DiceButton");
            game.Until(() => Received(OperationCode.UpdateInflationrate) == 1, "the inflation rate asked");
            game.Wait(1.5f);
            Assert.Contains("InflationRate \"3%\"", game.Show("GameScreen"));
            game.Until(() => game.Shows("Gbot", "M$25"), "the next round's GBOT");

            Send(EventCode.Notification, new Dictionary<byte, object> { { Parameter.Notification, "COMPUTER 1 BOUGHT TEA" } });
            game.Until(() => game.Shows("GameStatusText", "COMPUTER 1 BOUGHT TEA"), "the notification");
            // The server advances the player's token to box 40, which the client must show.
            Game.AdvanceTo(me, 40);
            game.Until(() => game.Shows("Box40", me), "my token on box 40");
        }

        [Fact]
        public void CardsAndProfilesShowWhatIsHeld()
        {
            Start(1, 3);
            // The cards are added straight to the client's player info, without a server event.
            GameManager.Instance.pinfo.SaveBusinessCard(9);
            GameManager.Instance.pinfo.AddProspectCard(4);
            // A cards value of 1 sets the investment, prospect and business intelligence counts to
            // 1 together.
            SendAmount(1000000, 0, 1);
            game.Until(() => GameManager.Instance.pinfo.businessIntelligenceCount == 1, "the counts");
            game.Do("click TransactionButton");
            Assert.Contains("BusinessCount \"1\"", game.Show("TransactionPanel"));
            Assert.Contains("ProspectCount \"1\"", game.Show("TransactionPanel"));
            game.Do("click BusinessCardsButton");
            Assert.Contains(ProspectBusinessCard.businesscardmessage[9], game.Show("BusinessCardContent/9"));
            game.Do("click BusinessCardContent/9/UseButton");
            game.Wait(0.1f);
            // Using business card 9 removes it from the list within a tenth of a second.
            Assert.DoesNotContain("9", game.Show("BusinessCardContent"));
            // The use is sent under raw operation code 117, and key 57 of that message must hold
            // the card number 9.
            game.Until(() => Received(117) == 1, "the card used");
            Assert.Equal(9, LastReceived(117)[57]);

            string computer = Computer;
            // The computer holds product 3, and the card details map product 3 to 2, which the
            // profile shows as Containers "2".
            Send(EventCode.PlayerCardsRefresh, new Dictionary<byte, object> { { Parameter.Username, computer }, { Parameter.productsInCard, new[] { 3 } }, { Parameter.LastCardDetails, new Dictionary<int, int> { { 3, 2 } } } });
            // Each investment entry is the owner's name joined with two more fields by '$'.
            Send(EventCode.InvestmentCardCount, new Dictionary<byte, object> { { Parameter.productsInCard, new[] { computer + "$0$50" } } });
            game.Until(() => GameManager.Instance.otherPlayers[computer].investmentsBought.Count == 1, "the investments");
            game.Do("click Players/" + computer);
            string card = game.Show("ProfileCard");
            Assert.Contains("ProfileName \"COMPUTER", card);
            // The computer's 1,000,000 USD at the rate 83.2 shows as 83,200,000 INR.
            Assert.Contains("ProfileLocalAmount \"83,200,000 INR\"", card);
            Assert.Contains("ProfileForeignAmount \"1,000,000 USD\"", card);
            Assert.Contains("ProfileLocalCurrency \"INR\"", card);
            Assert.Contains("ProfileForeignCurrency \"USD\"", card);
            Assert.Contains("Name \"" + ProductManager.ProductList[3].ProductName + "\"", card);
            Assert.Contains("Containers \"2\"", card);
            Assert.Contains("Name \"GRAND PLAZA HOTEL\"", card);
            Assert.Contains("Amount \"$20,000,000\"", card);

            game.Do("click DiceButton");
            game.Until(() => !ConnectionManager.I.isMyTurn, "the computer's turn");
            // Checked after the turn has passed to the computer, when prospect card 4 is listed
            // without a UseButton.
            game.Do("click ProspectCardsButton");
            Assert.Contains(ProspectBusinessCard.prospectcardmessage[4], game.Show("ProspectCardContent/4"));
            Assert.DoesNotContain("UseButton", game.Show("ProspectCardContent"));
        }

        [Fact]
        public void BankingMovesCashToTheReserveWithInterest()
        {
            Start();
            SendAmount(1000000, 25f);
            // The bank panel is opened only once the client holds the new 25% rate, since it shows
            // that rate.
            game.Until(() => GameManager.Instance.interestRate == 25f, "the interest rate");
            game.Do("click BankButton");
            string bank = game.Show("BankPanel");
            Assert.Contains("CurrentAccount \"$1,000,000\"", bank);
            Assert.Contains("ReserveAccount \"$0\"", bank);
            Assert.Contains("BankInterestRate \"25 %\"", bank);
            game.Do("set BankSlider 2");
            bank = game.Show("BankPanel");
            // The expected figures fit slider steps of a fifth of the cash: step 2 moves 400,000
            // of 1,000,000, leaving 600,000, and 400,000 with 25% interest is 500,000 in reserve.
            Assert.Contains("CurrentAccount \"$600,000\"", bank);
            Assert.Contains("ReserveAccount \"$500,000\"", bank);
            game.Do("click BankOkButton");
            // The 600,000 USD left in cash at 83.2 shows as 49,920,000 INR.
            Assert.Contains("PlayerAmount \"49,920,000 INR\\n600,000 USD\"", game.Show("GameScreen"));
            Assert.Contains("SocialShareMessage \"AWESOME alice, $500000.00 IN RESERVE\"", game.Show("SocialSharePopup"));
            game.Until(() => Received(OperationCode.SkillLevelUpdate) == 1, "the skill update");
            // A reserve of 500,000 is sent as skill level 0.
            Assert.Equal(0, LastReceived(OperationCode.SkillLevelUpdate)[Parameter.skilllevel]);
            // The web API's user data must record the reserve as current net worth.
            game.Until(() => Game.Servers.Web.FindUser(me).Data.Contains("\"currentnetworth\":500000"), "the reserve stored");
        }

        /// <summary>APPRENTICE up to 5,000,000 in reserve, ENTREPRENEUR above, MOGUL from 10,000,000.</summary>
        [Theory]
        [InlineData(5000000, PlayerInfo.SkillLevel.APPRENTICE, "AWESOME alice, $5000000.00 IN RESERVE")]
        [InlineData(5000001, PlayerInfo.SkillLevel.ENTERPRENEUR, "CONGRATULATIONS!! alice THE ENTREPRENEUR, NETWORTH $5000001.00 IN RESERVE.")]
        [InlineData(10000000, PlayerInfo.SkillLevel.MOGUL, "CONGRATULATIONS!! alice THE MOGUL, NETWORTH $10000000.00 IN RESERVE.")]
        public void TheReserveSetsTheSkillLevelByItsBounds(double amount, PlayerInfo.SkillLevel skill, string message)
        {
            Start();
            // The interest rate stays 0, so the reserve equals the amount moved.
            SendAmount(amount);
            game.Until(() => GameManager.Instance.pinfo.gameAmount == amount, "the amount");
            game.Do("click BankButton");
            // Slider step 5 moves the whole amount, so the reserve hits each bound exactly:
            // 5,000,000, 5,000,001 and 10,000,000.
            game.Do("set BankSlider 5");
            game.Do("click BankOkButton");
            Assert.Contains("SocialShareMessage \"" + message + "\"", game.Show("SocialSharePopup"));
            game.Until(() => Received(OperationCode.SkillLevelUpdate) == 1, "the skill update");
            // The skill level is sent as the integer value of the enum.
            Assert.Equal((int)skill, LastReceived(OperationCode.SkillLevelUpdate)[Parameter.skilllevel]);
        }

        [Fact]
        public void LeavingReturnsToTheProfileAndTheOthersAreTold()
        {
            string guest = Game.Seed("bob");
            using (OtherPlayer other = new OtherPlayer())
            {
                StartWith(other, guest);
                GameScreenOf(other);
                game.Do("click LeaveButton");
                Assert.Contains("PopupMessage \"ARE YOU SURE WANT TO LEAVE THIS GAME?\"", game.Show("GenericPopup"));
                game.Do("click PopupOkButton");
                // After half a second the game screen is gone and the profile canvas is fully
                // shown.
                game.Wait(0.5f);
                Assert.DoesNotContain("GameScreen", game.Show("Canvas"));
                Assert.Contains("PlayerProfileCanvas alpha=1", game.Show("Canvas"));
                // The guest sees the player listed as a disabled button, with the token removed
                // from every box.
                game.Until(() => other.Shows("Players", me + " image=Avatar 0 [button disabled]"), "the others told");
                Assert.DoesNotContain(me, other.Do("show Boxes"));
            }
        }

        [Fact]
        public void GameOverShowsTheResultsAndSavesToReserve()
        {
            Start(1, 1);
            // With one round and 3,000,000 against the computer's 1,000,000, ending the round by
            // rolling makes the player the winner.
            SendAmount(3000000);
            game.Do("click DiceButton");
            game.Until(() => game.Shows("GenericPopup", "YOU WON!"), "the won popup");
            game.Do("click PopupCloseButton");
            string results = game.Show("GameResultScreen");
            Assert.Contains("WinnerName \"alice\"\n  WinnerSkill \"APPRENTICE\"\n  WinnerAmount \"AMOUNT : 3,000,000 USD\"", results);
            Assert.Contains("Rank \"2\"", results);
            Assert.Matches("Name \"COMPUTER \\d+\"\n *Amount \"1,000,000 USD\"\n *Skill \"APPRENTICE\"", results);
            // The save-to-reserve popup is absent at 4.5 seconds and shown by 5.1 seconds, pinning
            // when it appears.
            game.Wait(4.5f);
            Assert.DoesNotContain("SaveToReservePopup", game.Show("GameResultScreen"));
            game.Wait(0.6f);
            Assert.Contains("YOU MADE $3.00 MILLION", game.Show("SaveToReservePopup"));
            game.Do("click SaveToReserveButton");
            game.Until(() => game.Shows("GenericPopup", "SAVED TO RESERVE ACCOUNT"), "the saved popup");
            // Saving stores the won 3,000,000 as current net worth in the web API's user data.
            Assert.Contains("\"currentnetworth\":3000000", Game.Servers.Web.FindUser(me).Data);
            game.Do("click PopupCloseButton");
            game.Do("click ResultHomeButton");
            Assert.Contains("PlayerProfileCanvas alpha=1", game.Show("Canvas"));
            Assert.DoesNotContain("GameScreen", game.Show("Canvas"));
        }

        /// <summary>
        /// A lost game and a disconnection by the server both offer NEW GAME, which takes the
        /// player home to the profile.
        /// </summary>
        [Theory]
        [InlineData(true, "YOU LOST THE GAME")]
        [InlineData(false, "YOU RAN OUT OF MONEY")]
        public void LosingOrBeingDisconnectedOffersANewGame(bool lost, string message)
        {
            Start(1, 1);
            if (lost)
            {
                // Giving the computer 5,000,000, more than the player's starting 1,000,000, makes
                // the player lose when the one round ends.
                SendAmount(5000000, who: Computer);
                game.Do("click DiceButton");
            }
            else
                Send(EventCode.DisconnectPlayer, new Dictionary<byte, object> { { Parameter.Notification, message } });
            // Both cases must show the popup carrying the expected message.
            game.Until(() => game.Shows("GenericPopup", message), "the popup");
            Assert.Contains("PopupTitle \"GAME OVER\"", game.Show("GenericPopup"));
            Assert.Contains("Text \"NEW GAME\"", game.Show("PopupOkButton"));
            game.Do("click PopupOkButton");
            game.Wait(0.5f);
            Assert.Contains("PlayerProfileCanvas alpha=1", game.Show("Canvas"));
            Assert.DoesNotContain("GameScreen", game.Show("Canvas"));
        }

        /// <summary>Leaving a game while zoomed in brings the board back to scale 1, keeping its depth.</summary>
        [Fact]
        public void LeavingWhileZoomedInResetsTheBoard()
        {
            Start();
            game.Do("doubletap BoardImage");
            game.Wait(0.5f);
            // A double tap zooms the board to scale 2 in x and y, leaving z at 1.
            Assert.Contains("Board scale=(2.0, 2.0, 1.0)", game.Show("BoardScroll"));
            game.Do("click LeaveButton");
            game.Do("click PopupOkButton");
            game.Wait(0.5f);
            // Scale 1 on all axes after leaving, with z kept at 1, means the board is back at its
            // normal scale.
            Assert.Equal(Vector3.one, Game.Find<Transform>("Board").localScale);
        }

        /// <summary>
        /// Builds the parameters of a game over event: a ranking by user name, each entry with the
        /// same four values, and a title.
        /// </summary>
        static Dictionary<byte, object> GameOverOf(params string[] players)
        {
            Dictionary<string, object[]> ranking = new Dictionary<string, object[]>();
            foreach (string player in players)
                ranking.Add(player, new object[] { 1000000.0, 0, player, false });
            return new Dictionary<byte, object> { { 104, "GAME OVER" }, { 101, ranking } };
        }

        /// <summary>
        /// The end of a rounds game that comes during the player's turn is held back, and shows when
        /// the turn ends.
        /// </summary>
        [Fact]
        public void GameOverDuringTheTurnShowsWhenTheTurnEnds()
        {
            Start();
            // The game over arrives while it is still the player's turn.
            Send(EventCode.GameOver, GameOverOf(me, Computer));
            game.Wait(0.5f);
            // Half a second later the popup must still be held back.
            Assert.False(game.Shows("GenericPopup", "GAME OVER"));
            // A time out event with no parameters ends the turn, which lets the held game over
            // show.
            Send(EventCode.TimedOut, null);
            game.Until(() => game.Shows("GenericPopup", "YOU WON!"), "the won popup");
        }

        /// <summary>Ranking entries of three values, without the lost flag, fill the results too.</summary>
        [Fact]
        public void AGameOverWithoutLostFlagsShowsTheResults()
        {
            Start(1, 3, "AmountofMoney");
            Dictionary<byte, object> over = GameOverOf(me, Computer);
            Dictionary<string, object[]> ranking = (Dictionary<string, object[]>)over[101];
            // The keys are copied first so the dictionary is not written while its key collection
            // is being enumerated; each entry keeps only its first three values, dropping the
            // final false.
            foreach (string player in ranking.Keys.ToList())
                ranking[player] = ranking[player].Take(3).ToArray();
            Send(EventCode.GameOver, over);
            game.Until(() => game.Shows("GenericPopup", "YOU WON!"), "the won popup");
            game.Do("click PopupCloseButton");
            string results = game.Show("GameResultScreen");
            Assert.Contains("WinnerName \"" + me + "\"", results);
            Assert.Contains("Rank \"2\"", results);
        }

        /// <summary>A game over that cuts a move short does not block the next game's die.</summary>
        [Fact]
        public void AMoveCutShortByGameOverDoesNotBlockTheNextGame()
        {
            Start(1, 3, "AmountofMoney");
            Game.AdvanceTo(me, 70);
            // Waiting until the token leaves Box0 makes sure the game over arrives while the move
            // is under way.
            game.Until(() => !game.Shows("Box0", me), "my token moving");
            Send(EventCode.GameOver, GameOverOf(me, Computer));
            game.Until(() => game.Shows("GenericPopup", "YOU WON!"), "the won popup");
            // The cut move never reaches box 70.
            Assert.False(game.Shows("Box70", me));
            game.Do("click PopupCloseButton");
            game.Do("click ResultHomeButton");
            game.Wait(0.5f);
            // A new game is started on the same client, and its first roll must still send a move.
            game.Play(me, 1, "GameofRound", 3, "Export");
            game.Do("click DiceButton");
            game.Until(() => Received(OperationCode.MoveOperation) == 1, "the next game's move");
        }
    }
}
