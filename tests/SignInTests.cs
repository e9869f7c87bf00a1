/*
 * Covers the first screens with the same Game harness: the splash, registration and its field
 * checks, login by email and password, a remembered login across Restart, forgotten passwords,
 * Facebook sign-up and logout. Players are either seeded on the fake web server or made fresh with
 * NewEmail, which no server knows. Results are read from the screen dumps, the stored user and the
 * status server. One test swaps the process-wide WebRequest.DefaultWebProxy and restores it in
 * finally.
 */
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Tests
{
    /// <summary>The start, signing up, logging in and out.</summary>
    public class SignInTests
    {
        [Fact]
        public void StartShowsTheSplashThenTheLoginScreen()
        {
            Game game = new Game("Splash");
            Assert.Contains("Splash1 alpha=", game.Show("SplashCanvas"));
            // After seven seconds the splash canvas is gone from the whole dump and the login
            // screen shows.
            game.Wait(7);
            Assert.DoesNotContain("SplashCanvas", game.Show());
            Assert.Contains("LoginScreen alpha=1", game.Show("SignupCanvas"));
        }

        [Fact]
        public void RegisterStoresThePlayerAndShowsTheProfile()
        {
            Game game = new Game();
            // A registration with no country argument stores INDIA. The profile then shows the
            // name in capitals, APPRENTICE, $0 and INR.
            string email = game.Register("alice");
            Assert.Equal("INDIA", Game.Servers.Web.FindUser(email).Country);
            string profile = game.Show("PlayerProfileCanvas");
            Assert.Contains("PlayerName \"ALICE\"", profile);
            Assert.Contains("SkillLevel \"APPRENTICE\"", profile);
            Assert.Contains("ReserveAccount \"$0\"", profile);
            Assert.Contains("LocalCurrency \"INR\"", profile);
        }

        [Theory]
        [InlineData("al", "bob@example.com", "India", "**PLEASE ENTER A VALID USERNAME")]
        [InlineData("alice", "bob@example", "India", "**PLEASE ENTER A VALID EMAIL")]
        [InlineData("alice", "bob@example.com", null, "**PLEASE SELECT A COUNTRY")]
        public void RegisterRefusesBadInput(string name, string email, string country, string message)
        {
            Game game = new Game();
            game.FillRegister(name, email, country);
            Assert.Contains("RegisterErrorText \"" + message + "\"", game.Show("RegisterScreen"));
        }

        // Opened again, the register screen lists each country once: its last row is the file's last country.
        [Fact]
        public void RegisterOpenedAgainListsEachCountryOnce()
        {
            Game game = new Game();
            game.Do("click RegisterButton");
            game.Wait(0.5f);
            game.Do("click RegisterBackButton");
            game.Wait(0.5f);
            game.Do("click RegisterButton");
            game.Wait(0.5f);
            string email = Game.NewEmail("bea");
            game.Do("type RegisterUsername bea");
            game.Do("type RegisterEmail " + email);
            // Picks, by index, the last row of the list as built after reopening.
            game.Do("set CountryDropDownList " + (Game.Find<DropDownList>("CountryDropDownList").Items.Count - 1));
            game.Do("click RegisterSubmitButton");
            game.Until(() => game.Shows("PlayerProfileCanvas", "alpha=1"), "the profile screen");
            Assert.Equal("BRAZIL", Game.Servers.Web.FindUser(email).Country);
        }

        [Fact]
        public void RegisterWithATakenEmailShowsTheServersMessage()
        {
            string email = Game.Seed("carol");
            Game game = new Game();
            game.FillRegister("carol", email, "India");
            game.Until(() => game.Shows("GenericPopup", "PopupTitle \"ERROR\""), "the error popup");
            Assert.Contains("PopupMessage \"EMAIL ALREADY REGISTERED\"", game.Show("GenericPopup"));
        }

        // A saved local currency that is no code (here the currency's name) is found by the country.
        [Theory]
        [InlineData("UNITED KINGDOM", "GBP", "GBP")]
        [InlineData("JAPAN", "YEN", "JPY")]
        public void LoginShowsWhatTheServerHoldsAndConnects(string country, string currency, string shown)
        {
            // GBP is already a code and shows as stored. YEN is shown as JPY.
            string email = Game.Seed("dave", country: country, currency: currency);
            Game game = new Game();
            game.Login(email);
            Assert.Contains("PlayerName \"DAVE\"", game.Show("PlayerProfileCanvas"));
            Assert.Contains("LocalCurrency \"" + shown + "\"", game.Show("PlayerProfileCanvas"));
            // After login the status text reads Connected, and the status server lists the player
            // under the lowercase name.
            game.Until(() => game.Shows("StatusText", "Connected"), "the game server");
            game.Until(() => Game.Servers.Status.Players.Any(p => p.UserId == email && p.Username == "dave"), "the status server");
        }

        [Fact]
        public void RegisterAndLoginSendTheTypedPassword()
        {
            Game game = new Game();
            string email = game.Register("hank", password: "secret1");
            // The fake web server keeps the typed password, and a fresh Game logs in with it.
            Assert.Equal("secret1", Game.Servers.Web.FindUser(email).Password);
            new Game().Login(email, password: "secret1");
        }

        /// <summary>The request fails on the way (no server answers): the overlay goes and the failure shows.</summary>
        [Fact]
        public void ALoginThatReachesNoServerShowsTheFailure()
        {
            Game game = new Game();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // A proxy on a free local port makes the request fail on the way. The proxy setting is
            // process-wide, so finally restores it before the remaining asserts run.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Game.FreePort());
            try
            {
                game.Do("type LoginEmail " + Game.NewEmail("ivan"));
                game.Do("click LoginButton");
                game.Until(() => game.Shows("GenericPopup", "PopupTitle \"ERROR\""), "the error popup");
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
            Assert.Contains("PopupMessage \"UNABLE TO CONNECT TO THE INTERNET...\"", game.Show("GenericPopup"));
            // The loading overlay must no longer hold LoadingCanvas once the failure shows.
            Assert.DoesNotContain("LoadingCanvas", game.Show("LoadingOverlay"));
        }

        [Fact]
        public void LoginWithAnUnknownEmailShowsTheServersMessage()
        {
            Game game = new Game();
            game.Do("type LoginEmail " + Game.NewEmail("nobody"));
            game.Do("click LoginButton");
            game.Until(() => game.Shows("GenericPopup", "PopupTitle \"ERROR\""), "the error popup");
            Assert.Contains("PopupMessage \"EMAIL IS NOT REGISTERED\"", game.Show("GenericPopup"));
        }

        [Fact]
        public void RememberedLoginLogsInAtTheNextStart()
        {
            string email = Game.Seed("erin");
            Game game = new Game();
            game.Login(email, remember: true);
            Game next = game.Restart();
            Assert.Contains("PlayerName \"ERIN\"", next.Show("PlayerProfileCanvas"));
        }

        [Theory]
        [InlineData(true, "SEND SUCCESSFUL")]
        [InlineData(false, "ERROR")]
        public void ForgotPasswordShowsTheServersAnswer(bool known, string title)
        {
            // known picks a seeded user, which gets SEND SUCCESSFUL, or a fresh unregistered
            // email, which gets ERROR.
            string email = known ? Game.Seed("fred") : Game.NewEmail("fred");
            Game game = new Game();
            game.Do("click ForgotPasswordButton");
            game.Wait(0.5f);
            game.Do("type ForgotPasswordEmail " + email);
            game.Do("click ForgotPasswordSendButton");
            game.Until(() => game.Shows("GenericPopup", "PopupTitle \"" + title + "\""), "the popup");
        }

        [Fact]
        public void ForgotPasswordRefusesAMalformedEmail()
        {
            Game game = new Game();
            game.Do("click ForgotPasswordButton");
            game.Wait(0.5f);
            // "fred@" has nothing after the @, so it is refused on the screen without a server
            // answer.
            game.Do("type ForgotPasswordEmail fred@");
            game.Do("click ForgotPasswordSendButton");
            Assert.Contains("ForgotPasswordErrorText \"**PLEASE ENTER A VALID EMAIL\"", game.Show("ForgotPasswordScreen"));
        }

        [Fact]
        public void FacebookSignUpEndsInTheCodesFailureMessage()
        {
            Game game = new Game();
            game.Do("click FacebookButton");
            // The popup is checked right after the click, with no Until.
            Assert.Contains("PopupTitle \"Facebook Signup failed\"", game.Show("GenericPopup"));
        }

        [Fact]
        public void LogoutReturnsToLoginAndClearsTheSession()
        {
            string email = Game.Seed("gina");
            Game game = new Game();
            game.Login(email, remember: true);
            game.Until(() => Game.Servers.Status.Players.Any(p => p.UserId == email), "the status server");
            game.Do("click LogoutButton");
            // After OK on the logout popup, PlayerPrefs isLoggedin must read 0, the profile canvas
            // must hide and the player must leave the status server.
            game.Do("click PopupOkButton");
            game.Until(() => game.Shows("SignupCanvas", "SignupCanvas alpha=1"), "the login screen");
            Assert.Contains("PlayerProfileCanvas alpha=0", game.Show("Canvas"));
            Assert.Equal(0, PlayerPrefs.GetInt("isLoggedin", 0));
            game.Until(() => !Game.Servers.Status.Players.Any(p => p.UserId == email), "the player's removal");
        }
    }
}
