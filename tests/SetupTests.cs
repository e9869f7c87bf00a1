/*
 * Drives the game's screens after login from start to finish through the Game harness. Each test
 * seeds a user on the fake servers, starts or connects a Game, sends text commands through Do,
 * waits with Until or Wait, and checks the text dumps returned by Show and Shows. Results are read
 * back from the scene (Find, leaderboard rows, lobby rows) and from the fake web, status and game
 * servers (stored user data, rooms, events received by code). The numbered jobs cover the profile
 * and its boards, avatar, settings and help, creating a game, the lobby, joining, purchases and
 * sharing. The other tests pin down edge cases: tab races, a dropped connection, a comma locale,
 * seat and product limits, and where invitations show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using DeadMosquito.AndroidGoodies;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The profile screen, setting up a game, and the lobby.</summary>
    public class SetupTests
    {
        /// <summary>A fresh start logged in as email, connected to the game server.</summary>
        static Game Start(string email)
        {
            Game game = new Game();
            game.Connect(email);
            return game;
        }

        /// <summary>The texts of a built row, joined by '|'.</summary>
        static string Row(Transform row)
        {
            // Only Text components on active objects count, since the parameterless
            // GetComponentsInChildren skips inactive ones. Order follows the hierarchy, so a
            // best-game row reads rank, name, skill, amount.
            return string.Join("|", row.GetComponentsInChildren<Text>().Select(t => t.text));
        }

        /// <summary>
        /// Returns the text of the leaderboard row at index, or an empty string while the content
        /// has no row there yet. Conditions passed to Until can therefore check it at any time
        /// without an out-of-range exception.
        /// </summary>
        static string LeaderboardRow(int index)
        {
            Transform content = Game.Find<Transform>("LeaderboardContent");
            return content.childCount > index ? Row(content.GetChild(index)) : "";
        }

        /// <summary>
        /// Returns the first room on the fake game server that seats a player with this user id, or
        /// null when none does. A caller that reads a field of that null fails with a
        /// NullReferenceException.
        /// </summary>
        static Servers.GameRoom RoomOf(string email)
        {
            return Game.Servers.Game.Rooms.FirstOrDefault(r => r.Players.Any(p => p.UserId == email));
        }

        // Job 1
        [Fact]
        public void ProfileShowsThePlayersFiguresAndTheThreeLeaderboards()
        {
            // Seeds zoe with the reserve, best score and virtual currency that the profile checks
            // below expect (2,500,000, 7,500,000 and 3,000,000) and avatar 2. A rival is seeded in
            // another country for the boards.
            string email = Game.Seed("zoe", 2500000, 7500000, 3000000, 1, 2, "SWITZERLAND", "CHF");
            string rival = Game.Seed("yuri", country: "JAPAN", currency: "JPY");
            Servers.WebUser zoe = Game.Servers.Web.FindUser(email), yuri = Game.Servers.Web.FindUser(rival);
            // zoe gets 9e12 and 8e12, yuri 1 and 9.5e12. So yuri leads the best-game board (9.5e12
            // over 8e12), zoe leads the reserve board (9e12 over 1), and SWITZERLAND leads the
            // currency board with zoe's 9e12.
            Game.Servers.Web.UpdateScore(zoe.UserId, 1, 9e12, 7, 8e12, 2);
            Game.Servers.Web.UpdateScore(yuri.UserId, 2, 1, 4, 9.5e12, 4);

            Game game = Start(email);
            string profile = game.Show("PlayerProfileCanvas");
            Assert.Contains("PlayerName \"ZOE\"", profile);
            Assert.Contains("BestScore \"$7,500,000\"", profile);
            Assert.Contains("ReserveAccount \"$2,500,000\"", profile);
            Assert.Contains("VirtualCurrency \"$3,000,000\"", profile);
            Assert.Contains("SkillLevel \"ENTERPRENEUR\"", profile);
            Assert.Contains("LocalCurrency \"CHF\"", profile);
            Assert.Contains("ForeignCurrency \"USD\"", profile);
            Assert.Contains("LocalFlag image=Flag SWITZERLAND", profile);
            Assert.Contains("ForeignFlag image=Currency USD", profile);
            Assert.Contains("PlayerImage image=Avatar 2", profile);

            // The boards fill after the profile is drawn, so the rows are awaited with Until. The
            // best-game board is the one shown before any tab is set.
            game.Until(() => LeaderboardRow(0) == "1|yuri|MOGUL|$9,500,000,000,000", "the best game board");
            Assert.Equal("2|zoe|ENTERPRENEUR|$8,000,000,000,000", LeaderboardRow(1));
            Assert.Contains("LeaderboardTitle \"CURRENT BEST GAME\"", game.Show("PlayerProfileCanvas"));
            game.Do("set ReserveAccountTab on");
            game.Until(() => LeaderboardRow(0) == "1|zoe|ENTERPRENEUR|$9,000,000,000,000", "the reserve board");
            Assert.Contains("LeaderboardTitle \"RESERVE ACCOUNT\"", game.Show("PlayerProfileCanvas"));
            game.Do("set LeadingCurrencyTab on");
            // Currency rows have three texts (rank, country, amount), where player rows have four.
            game.Until(() => LeaderboardRow(0) == "1|SWITZERLAND|$9,000,000,000,000", "the currency board");
            Assert.Contains("LeaderboardIcon image=LeadingCurrencyIcon", game.Show("PlayerProfileCanvas"));
        }

        /// <summary>Two tabs picked in one frame, both boards fetched before: the last one's board shows.</summary>
        [Fact]
        public void TheLastOfTwoTabsPickedInOneFrameShowsItsBoard()
        {
            Game game = Start(Game.Seed("vera"));
            game.Do("set ReserveAccountTab on");
            // Waits until the reserve board sits in LeaderBoardManager.cachedLists under key 3, so
            // a later pick of that tab finds its board already fetched.
            game.Until(() => LeaderBoardManager.cachedLists.ContainsKey(3), "the reserve board");
            game.Do("set LeadingCurrencyTab on");
            // Row length tells the boards apart: a currency row splits into 3 texts and a player
            // row into 4, as in the first test.
            game.Until(() => LeaderboardRow(0).Split('|').Length == 3, "the currency board");
            string currencyRow = LeaderboardRow(0);
            game.Do("set CurrentBestGameTab on");
            game.Until(() => LeaderboardRow(0).Split('|').Length == 4, "the best game board");
            // Both tabs are set with no wait between them. The currency row recorded above must
            // end up shown, not the reserve board that was picked first.
            game.Do("set ReserveAccountTab on");
            game.Do("set LeadingCurrencyTab on");
            game.Until(() => LeaderboardRow(0) == currencyRow, "the currency board again");
        }

        // Job 2
        [Fact]
        public void ChoosingAnAvatarShowsItAndClosingThePanelStoresIt()
        {
            string email = Game.Seed("abel");
            Game game = Start(email);
            game.Do("click PlayerImage");
            // Each Wait(0.5f) after a click that opens or closes a screen lets that screen show or
            // hide before the next command or alpha check.
            game.Wait(0.5f);
            game.Do("set AvatarToggles/3 on");
            // The profile image changes as soon as the toggle is on, before the panel closes.
            Assert.Contains("PlayerImage image=Avatar 3", game.Show("PlayerProfileCanvas"));
            game.Do("click AvatarCloseButton");
            game.Wait(0.5f);
            // After closing, the user's Data on the web server must hold "avtarid":3, and the
            // status server's entry for the player must carry avatar 3.
            game.Until(() => Game.Servers.Web.FindUser(email).Data.Contains("\"avtarid\":3"), "the stored avatar");
            game.Until(() => Game.Servers.Status.Players.Any(p => p.UserId == email && p.AvatarId == 3), "the status server");
            Assert.Contains("AvatarSelectionScreen alpha=0", game.Show("PlayerProfileCanvas"));
        }

        // Job 3
        [Fact]
        public void SettingsAreStoredAndShownAtTheNextStartAndHelpClosesWithItsSectionsReset()
        {
            string email = Game.Seed("bea");
            Game game = new Game();
            // remember: true lets Restart come back logged in, so the settings below are read
            // again in the next session.
            game.Login(email, remember: true);
            game.Do("click SettingsButton");
            game.Wait(0.5f);
            // Setting both OFF toggles turns music and effects off. After the restart, both On
            // toggles must read [off] and both OFF toggles [on].
            game.Do("set OFFbtnMusic on");
            game.Do("set OFFbtnSfx on");
            game.Do("click SettingCloseButton");
            game.Wait(0.5f);
            Assert.Contains("SettingScreen alpha=0", game.Show("PlayerProfileCanvas"));

            Game next = game.Restart();
            next.Do("click SettingsButton");
            next.Wait(0.5f);
            string settings = next.Show("SettingScreen");
            Assert.Contains("SettingScreen alpha=1", settings);
            Assert.Contains("OnBtnMusic [off]", settings);
            Assert.Contains("OFFbtnMusic [on]", settings);
            Assert.Contains("OnBtnSfx [off]", settings);
            Assert.Contains("OFFbtnSfx [on]", settings);
            next.Do("click SettingCloseButton");

            next.Do("click HelpButton");
            next.Wait(0.5f);
            // HelpHeading2 opens HelpSection2. Closing and reopening help must then show no
            // section at all.
            next.Do("click HelpHeading2");
            Assert.Contains("HelpSection2", next.Show("HelpScreen"));
            next.Do("click HelpCloseButton");
            next.Wait(0.5f);
            next.Do("click HelpButton");
            next.Wait(0.5f);
            string help = next.Show("HelpScreen");
            Assert.Contains("HelpScreen alpha=1", help);
            Assert.DoesNotContain("HelpSection", help);
        }

        // Job 4
        [Fact]
        public void CreatingAGameGoesThroughBothScreensToTheLobby()
        {
            string email = Game.Seed("cleo", networth: 1000);
            Game game = new Game();
            // Start leaves the placeholder caption until a reset picks the stored local currency.
            game.Do("call GameSelectionScreenManager.Screen1NextBtn");
            Assert.Contains("LocalCurrencyError \"** PLEASE SELECT YOUR LOCAL CURRENCY\"", game.Show("GameSelectionScreen1"));

            // Once connected, screen 1 opens without the currency error and shows the India rate
            // against USD.
            game.Connect(email);
            game.Do("click CreateGameButton");
            game.Wait(0.5f);
            string screen1 = game.Show("GameSelectionScreen1");
            Assert.Contains("GameSelectionScreen1 alpha=1", screen1);
            Assert.Contains("CurrencyDetails \"INDIA | INR 83.2  / USD\"", screen1);
            Assert.DoesNotContain("LocalCurrencyError", screen1);
            // Choosing EURO redraws the details line with the EUR rate, 90.43 in place of 83.2.
            game.Do("set ForeignCurrencyDropdown EURO");
            Assert.Contains("CurrencyDetails \"INDIA | INR 90.43  / EUR\"", game.Show("GameSelectionScreen1"));
            game.Do("click BankAmountButton");
            // With net worth 1,000 and the slider at 2, the amount to use reads $500. The room
            // later records GameType 1 and GameValue 2 for these choices.
            game.Do("set BankAmountSlider 2");
            Assert.Contains("NetWorthAmount \"$1,000\"", game.Show("GameSelectionScreen1"));
            Assert.Contains("UseInGameAmount \"$500\"", game.Show("GameSelectionScreen1"));

            game.Do("click Screen1NextButton");
            game.Wait(0.5f);
            Assert.Contains("GameSelectionScreen2 alpha=1", game.Show("GameSelectionCanvas"));
            // Next with no product picked is refused with the card error.
            game.Do("click Screen2NextButton");
            Assert.Contains("CardError \"** PLEASE SELECT 18 IMPORT AND 18 EXPORT PRODUCTS\"", game.Show("GameSelectionScreen2"));
            // Each click targets the ProductCard(Clone) path under ProductContent. After 18 clicks
            // the counter reads 18/ 18 in green and ProductContent still holds 18 cards.
            for (int i = 0; i < 18; i++)
                game.Do("click ProductContent/ProductCard(Clone)");
            Assert.Contains("SelectedProductCount \"<color=green>18</color>/ 18\"", game.Show("GameSelectionScreen2"));
            Assert.Equal(18, Game.Find<Transform>("ProductContent").childCount);
            game.Do("click Screen2NextButton");

            game.Until(() => game.Shows("Canvas", "PlayerSelectionCanvas alpha=1"), "the lobby");
            Assert.Contains("CreatePlayerSelection alpha=1", game.Show("PlayerSelectionCanvas"));
            Assert.Contains(email, game.Show("ReadyPlayerContent"));
            // The room on the fake game server carries the set-up: 2 seats, game type 1, value 2,
            // 18 products and foreign currency code 1 for the creator.
            Servers.GameRoom room = RoomOf(email);
            Assert.Equal(2, room.MaxPlayers);
            Assert.Equal(1, room.GameType);
            Assert.Equal(2, room.GameValue);
            Assert.Equal(18, room.Players[0].Products.Length);
            Assert.Equal(1, room.Players[0].ForeignCurrencyCode);
        }

        /// <summary>A game created after the game server dropped the connection waits for the new one.</summary>
        [Fact]
        public void CreatingAGameAfterTheConnectionWasDroppedReachesTheLobby()
        {
            string email = Game.Seed("hugo");
            Game game = Start(email);
            // The fake server drops this player. The test waits until ConnectionManager.I reports
            // no connection, so CreateGame starts from a disconnected client.
            Game.Servers.Game.Drop(email);
            game.Until(() => !ConnectionManager.I.IsConnected, "the dropped connection");
            game.CreateGame(email, 2);
        }

        // The data file's rates read the same under a locale that writes decimals with a comma.
        [Fact]
        public void CurrencyRatesAreTheSameUnderACommaLocale()
        {
            // CurrentCulture belongs to the running thread. The finally block puts it back, so
            // later code on this thread does not run under de-DE when an assertion fails.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Game game = Start(Game.Seed("ute"));
                game.Do("click CreateGameButton");
                game.Wait(0.5f);
                // This is the same 83.2 rate as in the creation test, written with the German
                // decimal comma.
                Assert.Contains("CurrencyDetails \"INDIA | INR 83,2  / USD\"", game.Show("GameSelectionScreen1"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        // Job 5
        [Fact]
        public void TheLobbyListsInvitesAndSeatsPlayersAndBackLeavesTheRoom()
        {
            // Four players are placed on the status server only. bob gets 1 and 5000 where the
            // others get 0 and 0, and his row reads ENTERPRENEUR and $5,000.
            string[] online = { Game.NewEmail("bob"), Game.NewEmail("carol"), Game.NewEmail("dan"), Game.NewEmail("eve") };
            Game.Servers.Status.SetPlayer(online[0], "bob", 1, 5000, 2, 0);
            Game.Servers.Status.SetPlayer(online[1], "carol", 0, 0, 1, 0);
            Game.Servers.Status.SetPlayer(online[2], "dan", 0, 0, 3, 0);
            Game.Servers.Status.SetPlayer(online[3], "eve", 0, 0, 4, 0);
            string email = Game.Seed("dora");
            Game game = Start(email);
            // Creates a three-seat room; with the creator seated, two seats remain.
            game.CreateGame(email, 3);
            try
            {
                game.Until(() => online.All(id => game.Shows("AllPlayerContent", id)), "the online players");
                Assert.Equal("bob|ENTERPRENEUR|$5,000", Row(Game.Find<Transform>("AllPlayerContent/" + online[0])));
                Assert.Contains("Status image=Status ONLINE", game.Show("AllPlayerContent/" + online[0]));
                // bob's status becomes 2 on the server, but the list shows WAITING only after
                // RefreshButton is clicked.
                Game.Servers.Status.SetStatus(online[0], 2);
                game.Do("click RefreshButton");
                game.Until(() => game.Shows("AllPlayerContent/" + online[0], "Status image=Status WAITING"), "the refreshed status");

                // Clicking carol's row disables her button, and she becomes the first invited id
                // below.
                game.Do("click AllPlayerContent/" + online[1]);
                Assert.Contains("[button disabled]", game.Show("AllPlayerContent/" + online[1]));
                // Two seats are free: two more online players are invited, not the one who is playing.
                game.Do("click AutoSelectButton");
                // The three events with code 101 include the one from carol's click.
                game.Until(() => Game.Received(email, 101).Count == 3, "the invitations");
                game.Settle();
                // Key 80 of each event holds the invited id and key 92 the room name. The ids must
                // all differ, start with carol and leave out bob.
                List<string> invited = Game.Received(email, 101).Select(p => (string)p[80]).ToList();
                Assert.Equal(3, invited.Distinct().Count());
                Assert.Equal(online[1], invited[0]);
                Assert.DoesNotContain(online[0], invited);
                Assert.Equal(RoomOf(email).Name, Game.Received(email, 101)[0][92]);

                // Each AddComputer adds one row to ReadyPlayerContent next to the creator's.
                game.AddComputer();
                game.Until(() => Game.Find<Transform>("ReadyPlayerContent").childCount == 2, "a computer player");
                // Next shows only once every seat is taken (its refusal when a seat frees again is in the join test).
                Assert.DoesNotContain("LobbyNextButton", game.Show("CreatePlayerSelection"));
                game.AddComputer();
                game.Until(() => game.Shows("CreatePlayerSelection", "LobbyNextButton"), "the full room");
                Assert.Equal(3, Game.Find<Transform>("ReadyPlayerContent").childCount);

                string roomName = RoomOf(email).Name;
                // Back leaves the room: the server no longer finds it by name, set-up screen 2
                // shows again and the lobby canvas hides.
                game.Do("click LobbyBackButton");
                game.Until(() => Game.Servers.Game.FindRoom(roomName) == null, "leaving the room");
                game.Wait(0.5f);
                Assert.Contains("GameSelectionScreen2 alpha=1", game.Show("GameSelectionCanvas"));
                Assert.Contains("PlayerSelectionCanvas alpha=0", game.Show("Canvas"));
            }
            finally
            {
                // Removes the four status players even when an assertion above fails, since they
                // sit on the status server reached through the static Game.Servers.
                foreach (string id in online)
                    Game.Servers.Status.Remove(id);
            }
        }

        // Job 6
        [Fact]
        public void AnInvitedSecondPlayerJoinsTheSameRoom()
        {
            string host = Game.Seed("erik"), guest = Game.Seed("fay");
            // OtherPlayer is disposed at the end of the using block, also when an assertion fails.
            using (OtherPlayer other = new OtherPlayer())
            {
                Game game = Start(host);
                other.Login(game, guest);
                game.CreateGame(host, 2);
                // The host can click the guest only once the guest's row is in the online list.
                game.Until(() => game.Shows("AllPlayerContent", guest), "the second player in the list");

                game.Do("click AllPlayerContent/" + guest);
                game.Until(() => other.Shows("GenericPopup", "PopupTitle \"GAME REQUEST\""), "the invitation");
                Assert.Contains("PopupMessage \"erik INVITES YOU TO PLAY\\nA GAME OF 2 ROUNDS.\"", other.Do("show GenericPopup"));
                other.AcceptAndJoin(game);

                game.Until(() => other.Shows("Canvas", "PlayerSelectionCanvas alpha=1"), "the joiner's lobby");
                Assert.Contains("JoinPlayerSelection alpha=1", other.Do("show PlayerSelectionCanvas"));
                string seated = other.Do("show JoinReadyPlayerContent");
                Assert.Contains(host, seated);
                Assert.Contains(guest, seated);
                game.Until(() => game.Shows("ReadyPlayerContent", guest), "the joiner in the creator's lobby");
                game.Until(() => game.Shows("CreatePlayerSelection", "LobbyNextButton"), "the full room");
                // The server seats the host first, then the guest.
                Assert.Equal(new[] { host, guest }, RoomOf(host).Players.Select(p => p.UserId));

                // The joiner leaves: the seat is free again and the creator can no longer start.
                other.Do("click JoinBackButton");
                game.Until(() => !game.Shows("ReadyPlayerContent", guest), "the joiner's row removed");
                // The room on the server is back to the host alone.
                Assert.Equal(new[] { host }, RoomOf(host).Players.Select(p => p.UserId));
                game.Do("click LobbyNextButton");
                Assert.Contains("PopupTitle \"CAN NOT START YET\"", game.Show("GenericPopup"));
            }
        }

        // Job 7
        [Fact]
        public void BuyButtonsAreAnsweredUnpaidAndOnlyAConfirmedPurchaseIsCredited()
        {
            string email = Game.Seed("gus", networth: 1000);
            Game game = Start(email);
            game.Do("click InAppButton");
            game.Wait(0.5f);
            // Each row is a tab toggle followed by the buy buttons on that tab: 4, 3 and 5
            // buttons, 12 in all.
            string[][] tabs =
            {
                new[] { "PrepaidTab", "Portfolio40Button", "Portfolio30Button", "Portfolio20Button", "Portfolio10Button" },
                new[] { "VirtualCurrencyTab", "VirtualCurrency10Button", "VirtualCurrency5Button", "VirtualCurrency3Button" },
                new[] { "WithdrawalTab", "Withdrawal100Button", "Withdrawal80Button", "Withdrawal60Button", "Withdrawal40Button", "Withdrawal20Button" },
            };
            foreach (string[] tab in tabs)
            {
                game.Do("set " + tab[0] + " on");
                foreach (string button in tab.Skip(1))
                {
                    // Every button must answer with PURCHASE FAILED, and the popup is closed
                    // before the next click.
                    game.Do("click " + button);
                    Assert.Contains("PopupTitle \"PURCHASE FAILED\"", game.Show("GenericPopup"));
                    game.Do("click PopupCloseButton");
                }
            }
            // After all twelve clicks nothing is credited: virtual currency is still $0 and the
            // reserve is still the seeded $1,000.
            string profile = game.Show("PlayerProfileCanvas");
            Assert.Contains("VirtualCurrency \"$0\"", profile);
            Assert.Contains("ReserveAccount \"$1,000\"", profile);

            // Confirms the product through UnityPurchasing with no button click. The success popup
            // and a $10,000,000 balance must follow, and the stored user data must hold vcurrency
            // 10000000.
            UnityPurchasing.ConfirmPurchase(ConstData.VirtualCurrency10);
            Assert.Contains("PopupMessage \"YOU HAVE SUCCESSFULLY PURCHASED VIRTUAL CURRENCY: $ 10M\"", game.Show("GenericPopup"));
            Assert.Contains("VirtualCurrency \"$10,000,000\"", game.Show("PlayerProfileCanvas"));
            game.Until(() => Game.Servers.Web.FindUser(email).Data.Contains("\"vcurrency\":10000000"), "the stored purchase");
        }

        // Job 8
        [Fact]
        public void ShareHandsTheAppTextToTheShareDialogAndInviteGoesThroughFacebook()
        {
            Game game = Start(Game.Seed("hugo"));
            // Clearing LastText first means the assertion can only pass if this click set it.
            AndroidShare.LastText = null;
            game.Do("click ShareButton");
            // The shared text is ConstData.AppShare followed by the bundle identifier, with
            // ConstData.AppShareSubject as the subject.
            Assert.Equal(ConstData.AppShare + Application.bundleIdentifier, AndroidShare.LastText);
            Assert.Equal(ConstData.AppShareSubject, AndroidShare.LastSubject);

            // Logged returns what was logged while the click ran. With no Facebook login, the
            // invite logs the not-logged-in message.
            string log = Game.Logged(() => game.Do("click InviteFriendButton"));
            Assert.Contains("Invite: The user is not logged in to Facebook.", log);
        }

        // The seat count: no computer player is asked for once every seat is taken.
        [Fact]
        public void ComputerPlayersAreRefusedOnceEverySeatIsTaken()
        {
            string email = Game.Seed("ida");
            Game game = Start(email);
            game.CreateGame(email, 2);
            game.AddComputer();
            game.Until(() => game.Shows("CreatePlayerSelection", "LobbyNextButton"), "the full room");
            game.Wait(1.1f);
            // The extra click comes after the room is full.
            game.Do("click AddComputerButton");
            game.Settle();
            // Exactly one code-125 event is recorded for the whole test, and both
            // ReadyPlayerContent and the server's room stay at 2 players.
            Assert.Single(Game.Received(email, 125));
            Assert.Equal(2, Game.Find<Transform>("ReadyPlayerContent").childCount);
            Assert.Equal(2, RoomOf(email).Players.Count);
        }

        // The 18-product rule: more than 18 picked by hand is refused; Automatic drops the extra ones.
        [Fact]
        public void NineteenProductsAreRefusedAndAutomaticTrimsThemToEighteen()
        {
            string email = Game.Seed("jon");
            Game game = Start(email);
            game.Do("click CreateGameButton");
            game.Wait(0.5f);
            // Sets the amount of money with the slider at 3. The room later records GameType 0 and
            // GameValue 10.
            game.Do("set AmountofMoney on");
            game.Do("set AmountofMoneySlider 3");
            game.Do("click Screen1NextButton");
            game.Wait(0.5f);
            // Nineteen clicks, one more than the rule allows.
            for (int i = 0; i < 19; i++)
                game.Do("click ProductContent/ProductCard(Clone)");
            game.Do("click Screen2NextButton");
            Assert.Contains("CardError \"** PLEASE SELECT 18 IMPORT AND 18 EXPORT PRODUCTS\"", game.Show("GameSelectionScreen2"));
            // After the refusal, no event with code 227 is recorded for this player.
            Assert.Empty(Game.Received(email, 227));

            // PickAutomatically leaves 18 cards in SelectedProductContent, and Next then reaches
            // the lobby.
            game.PickAutomatically();
            Assert.Equal(18, Game.Find<Transform>("SelectedProductContent").childCount);
            game.Do("click Screen2NextButton");
            game.Until(() => game.Shows("ReadyPlayerContent", email), "the lobby");
            Assert.Equal(0, RoomOf(email).GameType);
            Assert.Equal(10, RoomOf(email).GameValue);
        }

        // The invitation filter: a request shows on the profile and the set-up screens, not in the lobby.
        [Theory]
        [InlineData("profile", 1, "A GAME OF 5 ROUNDS.")]
        [InlineData("create", 0, "FOR $ 5 M.")]
        [InlineData("lobby", 1, null)]
        public void InvitationsShowOnlyOnTheProfileAndSetupScreens(string screen, int gameType, string text)
        {
            string email = Game.Seed("kim");
            Game game = Start(email);
            // Depending on screen, the invitation arrives on the profile, on set-up screen 1 or in
            // the lobby.
            if (screen == "create")
            {
                game.Do("click CreateGameButton");
                game.Wait(0.5f);
            }
            else if (screen == "lobby")
                game.CreateGame(email, 2);
            // Sends event 100 to this player with sender lou under key 71, a room name under 92,
            // the game type under 72 and 5 under 100. Type 1 must read "A GAME OF 5 ROUNDS." and
            // type 0 "FOR $ 5 M.".
            Game.Servers.Game.SendEvent(email, 100, new Dictionary<byte, object> { { 71, "lou" }, { 92, "NoSuchRoom" }, { 72, gameType }, { 100, 5 } });
            // A null text marks the lobby case, where no GAME REQUEST popup may appear.
            if (text == null)
            {
                game.Settle();
                Assert.DoesNotContain("GAME REQUEST", game.Show("GenericPopup"));
                return;
            }
            game.Until(() => game.Shows("GenericPopup", "GAME REQUEST"), "the invitation");
            Assert.Contains("PopupMessage \"lou INVITES YOU TO PLAY\\n" + text + "\"", game.Show("GenericPopup"));
            // Accepting opens set-up screen 2 with screen 1 hidden.
            game.Do("click PopupOkButton");
            game.Wait(0.5f);
            string selection = game.Show("GameSelectionCanvas");
            Assert.Contains("GameSelectionScreen1 alpha=0", selection);
            Assert.Contains("GameSelectionScreen2 alpha=1", selection);
        }

        // Joining a room the game server does not have.
        [Fact]
        public void JoiningARoomThatDoesNotExistFails()
        {
            string email = Game.Seed("liv");
            Game game = Start(email);
            game.Do("click JoinGameButton");
            game.Wait(0.5f);
            // Join leads to the product screen, where the automatic pick is enough to try Next.
            game.PickAutomatically();
            game.Do("click Screen2NextButton");
            game.Until(() => game.Shows("GenericPopup", "PopupTitle \"JOINING GAME FAILED\""), "the failure");
            Assert.Contains("PopupMessage \"GAME DOES NOT EXIST\"", game.Show("GenericPopup"));
            // OK on the failure popup returns to the profile canvas.
            game.Do("click PopupOkButton");
            game.Wait(0.5f);
            Assert.Contains("PlayerProfileCanvas alpha=1", game.Show("Canvas"));
        }
    }
}
