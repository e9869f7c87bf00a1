/*
 * These tests drive the game through the Game harness, which starts scenes, types, clicks and
 * waits, against in-process servers reached through Game.Servers.Web. They cover card ads, the
 * timesheet tool, the web service form, the pay menu, NDebug's UDP output, the loading overlay and
 * the components of the Extras scene. Several tests change process-wide state:
 * Host.Program.Options, the server's ad list, WebService.instance.OnMailSent, static VRInputModule
 * fields and Time.timeScale. The options and the ad list are put back in finally blocks. The
 * helpers look up ads and objects, wait for ad loading, and compare road vertices within a small
 * tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using Servers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Tests
{
    /// <summary>Card ads, the timesheet tool, the web service form, the pay menu, NDebug and the extension components.</summary>
    public class ToolsTests
    {
        /// <summary>
        /// Looks an ad up by its collection key and gives null instead of throwing when it is
        /// missing, so polling predicates can call it before the ads have arrived.
        /// </summary>
        static CardAd Ad(string product)
        {
            CardAd ad;
            return CardAds.instance.adCollection.TryGetValue(product, out ad) ? ad : null;
        }

        /// <summary>A fresh start of the game, once the ads and the Start Box logo have loaded.</summary>
        static Game StartWithAds()
        {
            Game game = new Game();
            // The null check comes first so imageLoaded is never read on a missing ad; Until
            // re-evaluates both conditions on each poll.
            game.Until(() => Ad("START BOX") != null && Ad("START BOX").imageLoaded, "the ads and the Start Box logo");
            return game;
        }

        /// <summary>
        /// The player lands on box 74, then moves on to box 0, which raises the trade direction
        /// popup; the Start Box ad must wait until that popup is dismissed, and sending from it
        /// mails the player.
        /// </summary>
        [Fact]
        public void TheStartBoxAdShowsAfterTheTradeDirectionAndSendMailsThePlayer()
        {
            string email = Game.Seed("paula");
            Game game = StartWithAds();
            game.Connect(email);
            game.Play(email);
            Game.AdvanceTo(email, 74);
            // Waiting for the token on box 74 lets the first move finish, so the second move
            // really starts from there.
            game.Until(() => game.Shows("Box74", email), "the token on box 74");
            Game.AdvanceTo(email, 0);
            game.Until(() => game.Shows("GameScreen", "TurnChangePopup"), "the trade direction popup");
            // While the trade direction popup is open the ad popup must still be empty.
            Assert.DoesNotContain("AdvtBox", game.Show("AdvtPopup"));
            game.Do("click TurnChangeOkButton");
            string ad = game.Show("AdvtPopup");
            Assert.Contains("AdCompanyName \"Boxwell Packaging\"", ad);
            Assert.Contains("AdDescription \"Sturdy starter boxes for your first shipments.\"", ad);
            Assert.Contains("AdCallToAction \"Get 10% off your first order\"", ad);
            Assert.Contains("AdWebsite \"www.boxwell.example\"", ad);
            Assert.Contains("AdEmail \"sales@boxwell.example\"", ad);

            // Null means the callback has not fired yet, which keeps it apart from a false reply
            // meaning a failed send.
            bool? sent = null;
            // The handler is set before the click so a fast reply cannot be missed.
            WebService.instance.OnMailSent = ok => sent = ok;
            game.Do("click AdSendButton");
            // The popup closes as soon as Send is clicked, before the mail reply comes back.
            Assert.DoesNotContain("AdvtBox", game.Show("AdvtPopup"));
            game.Until(() => sent != null, "OnMailSent");
            Assert.True(sent);
            // The last recorded mail is the one this send produced; it must carry the player's
            // address and the ad's id.
            MailRecord mail = Game.Servers.Web.Mails.Last();
            Assert.Equal(email, mail.Email);
            Assert.Equal(1, mail.AdvertisementId);
        }

        /// <summary>The logo keeps its shape at the popup's height; an ad without a logo shows the default; a product without an ad shows no popup.</summary>
        [Theory]
        [InlineData("Start Box", 8, 200f)]
        [InlineData("Coffee", 1, 100f)]
        [InlineData("Tea", 0, 0f)]
        public void AnAdShowsItsLogoOrTheDefaultOrNothing(string product, int logoWidth, float shownWidth)
        {
            // A logoWidth of 0 marks the product with no ad, where only the closed popup is
            // checked.
            Game game = StartWithAds();
            CardAds.instance.ShowAdFor(product);
            RawImage logo = Game.Find<RawImage>("AdLogo");
            if (logoWidth == 0)
            {
                Assert.DoesNotContain("AdvtBox", game.Show("AdvtPopup"));
                return;
            }
            Assert.Contains("AdvtBox", game.Show("AdvtPopup"));
            Assert.Equal(logoWidth, logo.texture.width);
            // Start Box's 8-pixel-wide logo is shown 200 wide and the 1-pixel default 100 wide, so
            // the shown width follows each texture's own proportions at the popup's height.
            Assert.Equal(shownWidth, logo.rectTransform.sizeDelta.x);
        }

        /// <summary>An ad the server lists twice does not stop the logos from loading.</summary>
        [Fact]
        public void AnAdListedTwiceStillLetsTheLogosLoad()
        {
            // The list is changed in place, so the server serves the duplicate on the next start.
            List<JsonElement> ads = Game.Servers.Web.AdList();
            // Appends a second copy of the entry at index 1.
            ads.Add(ads[1]);
            try
            {
                StartWithAds();
                CardAds.instance.ShowAdFor("Start Box");
                // 8 is the same Start Box logo width the theory above expects, so the duplicate
                // left loading intact.
                Assert.Equal(8, Game.Find<RawImage>("AdLogo").texture.width);
            }
            finally
            {
                // Removing the appended copy in finally restores the server's list for later tests
                // even when an assertion fails.
                ads.RemoveAt(ads.Count - 1);
            }
        }

        [Fact]
        public void TaskEntryLogsInAndPostsTheFormWithItsCookies()
        {
            // The TaskEntry scene reads its credentials and form values from Host.Program.Options.
            Dictionary<string, string> options = new Dictionary<string, string> {
                { "email", "jane@company.example" }, { "password", "secret" }, { "task", "Card ads" }, { "id", "7" }, { "hours", "2" }, { "minutes", "30" } };
            foreach (KeyValuePair<string, string> o in options)
                Host.Program.Options[o.Key] = o.Value;
            // Counts are taken relative to this value because earlier tests may already have
            // posted entries.
            int before = Game.Servers.Web.TimesheetEntries.Length;
            try
            {
                Game game = new Game("TaskEntry");
                // After 2.5 seconds the login must be recorded but no entry posted yet, so the
                // login happens first and the post comes later.
                game.Wait(2.5f);
                Assert.Equal("jane@company.example", Game.Servers.Web.TimesheetLogins.Last().Email);
                Assert.Equal(before, Game.Servers.Web.TimesheetEntries.Length);
                // One more second gives the tool time to post the form.
                game.Wait(1);
            }
            finally
            {
                // The keys are removed in finally so they cannot reach scenes started by other
                // tests.
                foreach (string key in options.Keys)
                    Host.Program.Options.Remove(key);
            }
            TimesheetLogin login = Game.Servers.Web.TimesheetLogins.Last();
            TimesheetEntry entry = Game.Servers.Web.TimesheetEntries.Last();
            Assert.Equal(before + 1, Game.Servers.Web.TimesheetEntries.Length);
            // The entry must reuse the login's session cookie and its CSRF token, the token both
            // as a cookie and as a form field.
            Assert.Equal(login.Session, entry.Cookies["PHPSESSID"]);
            Assert.Equal(login.Csrf, entry.Cookies["_csrf"]);
            Assert.Equal(login.Csrf, entry.Fields["_csrf"]);
            Assert.Equal("7", entry.Fields["Timesheet[task_id]"]);
            Assert.Equal("Card ads", entry.Fields["Timesheet[detail]"]);
            // The date field is today's local date in yyyy-MM-dd form.
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), entry.Fields["Timesheet[date]"]);
            Assert.Equal("2", entry.Fields["Timesheet[hours]"]);
            Assert.Equal("30", entry.Fields["Timesheet[minutes]"]);
        }

        /// <summary>
        /// For a registered email only the prefixes of the replies are fixed; for an unknown email
        /// both replies are checked in full.
        /// </summary>
        [Theory]
        [InlineData(true, "{\"success\":1,\"message\":\"Login successful\"", "{\"success\":1,\"message\":\"Password reset")]
        [InlineData(false, "{\"success\":0,\"message\":\"Email is not registered\"}", "{\"success\":0,\"message\":\"Email is not registered\"}")]
        public void TheWebServiceFormShowsTheServersRawReply(bool known, string login, string forgot)
        {
            // Seed gives a registered player, NewEmail an address the server has not seen.
            string email = known ? Game.Seed("olga") : Game.NewEmail("olga");
            Game game = new Game("WebServiceUI");
            Text response = Game.Find<Text>("Response");
            game.Do("type Email " + email);
            game.Do("type Password MMPasswordMM");
            game.Do("click LoginButton");
            // The form shows the server's reply text unchanged, so any non-empty text means the
            // reply has arrived.
            game.Until(() => response.text != "", "the login reply");
            Assert.StartsWith(login, response.text);
            // Clearing the text lets the next wait detect only the forgot-password reply.
            response.text = "";
            game.Do("click ForgotPasswordButton");
            game.Until(() => response.text != "", "the forgot-password reply");
            Assert.StartsWith(forgot, response.text);
        }

        [Fact]
        public void PayGoesToFacebookAndItsUnpaidAnswerReachesTheMenu()
        {
            Game game = new Game("Pay");
            game.Do("type Product https://shop.example/coins.html");
            game.Wait(0.1f);
            // Typing the product alone must not produce a response before the pay button is
            // clicked.
            Assert.DoesNotContain("response=", game.Show("Pay"));
            game.Do("click CallPayButton");
            game.Wait(0.1f);
            // With no Facebook login the menu shows the unpaid error text as its response.
            Assert.Contains("Pay response=\"Error: The user is not logged in to Facebook. No payment was made.\"", game.Show("Pay"));
        }

        /// <summary>
        /// NDebug was initialised once for this process (Settings.Apply) with a loopback endpoint; a
        /// log viewer listening there receives what it sends. A later Initialize changes nothing.
        /// </summary>
        [Fact]
        public void NDebugSendsTheLoginLineToItsLoopbackEndpointAndTheConsole()
        {
            // Reads the private static endpoint by reflection, since the test must listen exactly
            // where NDebug sends.
            IPEndPoint endPoint = (IPEndPoint)typeof(NDebug).GetField("endPoint", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(IPAddress.Loopback, endPoint.Address);
            // Initializing again with another port must leave the endpoint as it is; receiving on
            // the old port afterwards proves that.
            NDebug.Initialize("127.0.0.1", endPoint.Port + 1);
            string email = Game.Seed("nina");
            Game game = new Game();
            // Binding the viewer before the login means the datagrams sent during the login are
            // queued for it.
            using (UdpClient viewer = new UdpClient(endPoint))
            {
                string console = Game.Logged(() => game.Login(email));
                IPEndPoint from = null;
                List<string> received = new List<string>();
                // Draining only while Available is above zero never blocks; the datagrams are
                // expected to be queued by the time Login returns.
                while (viewer.Available > 0)
                    received.Add(Encoding.Default.GetString(viewer.Receive(ref from)));
                // Single requires exactly one login line among the datagrams.
                string line = received.Single(d => d.StartsWith("Login successfully x "));
                Assert.Contains("\"email\":\"" + email + "\"", line);
                // The same line must also appear in the console output captured by Logged.
                Assert.Contains(line, console);
            }
        }

        [Fact]
        public void TheLoadingOverlaySpinsWhileLoggingInAndHidesAfter()
        {
            string email = Game.Seed("lena");
            Game game = new Game();
            Transform indicator = Obj("LoadingIndicator").transform;
            game.Do("type LoginEmail " + email);
            game.Do("click LoginButton");
            Assert.Contains("LoadingCanvas", game.Show("LoadingOverlay"));
            // A short wait lets the spinner turn away from its starting rotation.
            game.Wait(0.05f);
            Quaternion turned = indicator.rotation;
            Assert.NotEqual(Quaternion.identity, turned);
            game.Until(() => game.Shows("PlayerProfileCanvas", "alpha=1"), "the profile screen");
            Assert.DoesNotContain("LoadingCanvas", game.Show("LoadingOverlay"));
            turned = indicator.rotation;
            game.Wait(0.5f);
            // After the overlay hides, the indicator's rotation no longer changes.
            Assert.Equal(turned, indicator.rotation);
        }

        static GameObject Obj(string name)
        {
            return Host.Commands.Find(name);
        }

        /// <summary>
        /// Each row has three vertices at 1, 2 and 3 units to the side along direction d, so
        /// 2·(c+d) − (c+2d) = c. Row 0's first vertex is (0.7071, 0, 0.7071) and its centre (0, 0,
        /// 0).
        /// </summary>
        static Vector3 RowCentre(ProceduralRoad road, int row)
        {
            Vector3[] v = road.GetComponent<MeshFilter>().sharedMesh.vertices;
            return 2 * v[row * 3] - v[row * 3 + 1];
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // The tolerance absorbs rounding in values such as 0.7071.
            Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " but was " + actual);
        }

        [Fact]
        public void TheExtensionComponentsWorkTogether()
        {
            Game game = new Game("Extras");
            game.Wait(1);

            // A row's three vertices lie 1, 2 and 3 units to the side of its piece; the pieces sit on the
            // spline, at a control point and then halfway to the next.
            ProceduralRoad road = Game.Find<ProceduralRoad>("Road");
            Near(new Vector3(0, 0, 0), RowCentre(road, 0));
            // Row 1 lies halfway along the spline between the first two control points.
            Near(new Vector3(5, 0, -1.25f), RowCentre(road, 1));
            Near(new Vector3(0.7071f, 0, 0.7071f), road.GetComponent<MeshFilter>().sharedMesh.vertices[0]);
            Obj("ControlPoint1").transform.position = new Vector3(20, 0, 0);
            game.Wait(0.05f);
            // Once the control point moves, the mesh is rebuilt: row 1 becomes (10.625, 0, −1.25),
            // not the straight midpoint (10, 0, 0), because it follows the curve.
            Near(new Vector3(10.625f, 0, -1.25f), RowCentre(road, 1));
            Near(new Vector3(20, 0, 0), RowCentre(road, 2));

            BoundTooltipItem.Instance.ShowTooltip("A tip", new Vector3(100, 50, 0));
            Assert.Contains("Tooltip\n    TooltipText \"A tip\"", game.Show("Canvas"));
            // The tooltip sits 20 units above the given point: (100, 50) becomes (100, 70).
            Assert.Equal(new Vector3(100, 70, 0), Obj("Tooltip").transform.position);
            BoundTooltipItem.Instance.HideTooltip();
            Assert.DoesNotContain("Tooltip", game.Show("Canvas"));

            game.Do("pointer 500 300");
            game.Wait(0.05f);
            Assert.Contains("VRCursor position=(5.0, 2.0, 0.0)", game.Show("VRCursor"));
            // The pointer position reaches both the shown cursor and the static cursorPosition.
            Near(new Vector3(5, 2, 0), VRInputModule.cursorPosition);

            Transform board = Obj("Board").transform;
            game.Do("pointer 1440 810");
            game.Do("doubletap Box");
            game.Wait(0.5f);
            // A double tap zooms the board to twice its size, moves it, shows the card texts and
            // dims the player tokens to 0.3 alpha.
            Assert.Equal(new Vector3(2, 2, 1), board.localScale);
            Assert.Equal(new Vector3(-500, -250, 0), board.localPosition);
            Assert.Contains("CardTexts", game.Show("Board"));
            Assert.Equal(0.3f, PlayerCounterMovement.instance.playerTokenMat.GetFloat("_Alpha"));
            // A second double tap toggles back to the unzoomed board with no card texts.
            game.Do("doubletap Box");
            game.Wait(0.5f);
            Assert.Equal(new Vector3(1, 1, 1), board.localScale);
            Assert.Equal(Vector3.zero, board.localPosition);
            Assert.DoesNotContain("CardTexts", game.Show("Board"));

            Transform pinchBoard = Obj("PinchBoard").transform;
            game.Do("pointer 960 540");
            // Two clicks 0.1 seconds apart count as a double tap; the 0.6-second wait lets the
            // zoom reach scale 2.
            game.Do("click PinchBoard");
            game.Wait(0.1f);
            game.Do("click PinchBoard");
            game.Wait(0.6f);
            Assert.Contains("PinchBoard scale=(2.0, 2.0, 2.0)", game.Show("PinchBoard"));
            game.Do("click PinchBoard");
            game.Wait(0.1f);
            // Repeating the double tap returns the pinch board to scale one.
            game.Do("click PinchBoard");
            game.Wait(0.5f);
            Assert.Equal(Vector3.one, pinchBoard.localScale);
        }

        /// <summary>A road four vertices wide joins its last row to its first and lays its v across the row.</summary>
        [Fact]
        public void AWiderRoadJoinsItsEndToItsStart()
        {
            Game game = new Game("Extras");
            // A copy of the road is used, so the scene's own road keeps its three-wide mesh.
            ProceduralRoad road = UnityEngine.Object.Instantiate(Obj("Road")).GetComponent<ProceduralRoad>();
            road.subPointAmount = 4;
            game.Wait(0.05f);
            Mesh mesh = road.GetComponent<MeshFilter>().sharedMesh;
            // With four vertices per row, the last row starts four from the end; each of its
            // vertices must match the first row's.
            int last = mesh.vertices.Length - 4;
            for (int j = 0; j < 4; j++)
                Near(mesh.vertices[j], mesh.vertices[last + j]);
            // Index 5 is row 1, column 1 of four, so v is 1/(4 − 1) = 1/3.
            Assert.Equal(new Vector2(0.25f, 1f / 3), mesh.uv[5]);
        }

        /// <summary>A pinch too small to zoom is forgotten once the fingers lift, so two add up to nothing.</summary>
        [Fact]
        public void SmallPinchesDoNotAddUpToAZoom()
        {
            Game game = new Game("Extras");
            // Each pass moves two fingers 120 pixels apart, each 15 pixels outward, then lifts
            // both; lifting must clear the pinch rather than carry it into the next pass.
            for (int i = 0; i < 2; i++)
            {
                Input.SetTouches(new Touch { position = new Vector2(900, 540), deltaPosition = new Vector2(-15, 0) },
                    new Touch { position = new Vector2(1020, 540), deltaPosition = new Vector2(15, 0) });
                game.Wait(0.05f);
                Input.SetTouches();
                game.Wait(0.05f);
            }
            game.Wait(0.5f);
            Assert.DoesNotContain("scale=", game.Show("PinchScroll"));
            // The scroll rect stays enabled because no zoom took place.
            Assert.True(Obj("PinchScroll").GetComponent<ScrollRect>().enabled);
        }

        /// <summary>Taps on a button of the board don't zoom it.</summary>
        [Fact]
        public void ADoubleTapOnABoardButtonDoesNotZoom()
        {
            Game game = new Game("Extras");
            game.Do("pointer 1440 810");
            // Even at the same pointer position as the board's zoom above, a double tap on a
            // button leaves the scale at one.
            game.Do("doubletap BoardButton");
            game.Wait(0.5f);
            Assert.Equal(Vector3.one, Obj("Board").transform.localScale);
        }

        /// <summary>A click submits what the cursor is over, and nothing once it has left.</summary>
        [Fact]
        public void TheVRCursorSubmitsOnlyWhileOverACollider()
        {
            Game game = new Game("Extras");
            GameObject cursor = Obj("VRCursor");
            Collider target = Obj("VRTarget").GetComponent<Collider>();
            // submitted is static and shared, so it is cleared before the check.
            VRInputModule.submitted = null;
            // SendMessage stands in for the physics trigger callbacks.
            cursor.SendMessage("OnTriggerEnter", target);
            Assert.Equal(target.gameObject, VRInputModule.hovered);
            Input.SetMouseButtonDown(0);
            game.Wait(0.05f);
            Assert.Equal(target.gameObject, VRInputModule.submitted);
            VRInputModule.submitted = null;
            cursor.SendMessage("OnTriggerExit", target);
            Input.SetMouseButtonDown(0);
            game.Wait(0.05f);
            Assert.Null(VRInputModule.hovered);
            // After the exit nothing is hovered and a click submits nothing.
            Assert.Null(VRInputModule.submitted);
        }

        /// <summary>Selecting the dropdown closes its open list only while the game is paused.</summary>
        [Theory]
        [InlineData(0f, false)]
        [InlineData(1f, true)]
        public void SelectingTheDropdownClosesItsListOnlyWhilePaused(float timeScale, bool stillOpen)
        {
            Game game = new Game("Extras");
            game.Do("call Dropdown.Show");
            // The list must be open before the select event arrives.
            Assert.Contains("Dropdown List", game.Show("PausedDropdown"));
            // A time scale of 0 is the paused case in which the list is expected to close.
            Time.timeScale = timeScale;
            Game.Find<EventTrigger>("PausedDropdown").OnSelect(new BaseEventData());
            game.Wait(0.05f);
            // The time scale goes back to 1 before the assertion, so the process-wide value is
            // restored whatever the outcome.
            Time.timeScale = 1f;
            Assert.Equal(stillOpen, game.Shows("PausedDropdown", "Dropdown List"));
        }
    }
}
