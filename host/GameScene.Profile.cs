/*
 * Builds the profile canvas under the shared canvas and gives it a PlayerProfileScreenManager,
 * which stays disabled and is linked both ways to the signup screen. That manager's text, image,
 * button and pointer fields are then filled, and Leaderboard, AvatarPanel, SettingPanel and
 * HelpPanel add their sub-panels under the same transform. signup must already exist when this
 * runs, and the profile field it sets is read afterwards by WirePlay.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        /// <summary>
        /// The profile canvas, hidden until login, with its manager disabled (login enables it): the
        /// player's figures, the leaderboard with its three tabs and two row prefabs, and the
        /// avatar, settings and help panels.
        /// </summary>
        static void Profile()
        {
            CanvasGroup profileCanvas = UI.Panel("PlayerProfileCanvas", canvas, 0f);
            Transform p = profileCanvas.transform;
            profile = profileCanvas.gameObject.AddComponent<PlayerProfileScreenManager>();
            // While disabled, the manager's Start and Update do not run; Start waits until
            // something enables it.
            profile.enabled = false;
            profile.PlayerprofileCanvas = profileCanvas.gameObject;
            // The links run both ways: signup gets the profile canvas and the profile gets the
            // signup object.
            signup.PlayerProfileCanvasobj = profileCanvas;
            profile.SignupScreenObj = signup.gameObject;

            profile.Playernametxt = UI.Text("PlayerName", p);
            profile.BestScoretxt = UI.Text("BestScore", p);
            profile.CurrentNetWorthtxt = UI.Text("ReserveAccount", p);
            profile.VirtualCurrencytxt = UI.Text("VirtualCurrency", p);
            profile.SkillLeveltxt = UI.Text("SkillLevel", p);
            profile.localcurrencytxt = UI.Text("LocalCurrency", p);
            profile.forigncurrencytxt = UI.Text("ForeignCurrency", p);
            // The avatar picture is the button's own Image, so the shown picture is also what the
            // player taps to reach Playericonbtn.
            profile.PlayerImg = UI.Button("PlayerImage", p, null, profile.Playericonbtn).GetComponent<Image>();
            profile.localcurrencyImg = UI.Image("LocalCurrencyImage", p);
            profile.FogigncurrencyImg = UI.Image("ForeignCurrencyImage", p);
            profile.LocalFlag = UI.Image("LocalFlag", p);
            profile.ForeignFlag = UI.Image("ForeignFlag", p);

            UI.Button("CreateGameButton", p, "CREATE GAME", profile.CreateGamebtn);
            UI.Button("JoinGameButton", p, "JOIN GAME", profile.JoinGamebtn);
            UI.Button("SettingsButton", p, null, profile.Settingbtn);
            UI.Button("HelpButton", p, null, profile.Helpbtn);
            UI.Button("LogoutButton", p, "LOGOUT", profile.LogoutPopup);
            // Only the share button is kept as its GameObject; the other buttons are reached only
            // through their handlers.
            profile.NativeShareButton = UI.Button("ShareButton", p, "SHARE", profile.AppShare).gameObject;
            UI.Button("InviteFriendButton", p, "INVITE", profile.InviteFriend);

            profile.CreateGamePointer = UI.Pointer("CreateGamePointer", p);
            profile.HelpPointer = UI.Pointer("HelpPointer", p);
            profile.HelpBackbtnPointer = UI.Pointer("HelpBackPointer", p);
            profile.AboutGameBtnPointer = UI.Pointer("AboutGamePointer", p);
            profile.AvtarIconPointer = UI.Pointer("AvatarIconPointer", p);
            profile.AvtarIconPointer1 = UI.Pointer("AvatarPointer", p);

            Leaderboard(p);
            AvatarPanel(p);
            SettingPanel(p);
            HelpPanel(p);
        }

        /// <summary>The first of the three tabs is on, as its group keeps one on, with its icon and title.</summary>
        static void Leaderboard(Transform p)
        {
            // Icon order follows tab order: 0 is current best game, 1 is reserve account and 2 is
            // leading currency.
            profile.Licons = new[] { UI.Sprite("CurrentBestGameIcon"), UI.Sprite("ReserveAccountIcon"), UI.Sprite("LeadingCurrencyIcon") };
            profile.Leaderboardicon = UI.Image("LeaderboardIcon", p);
            // The header starts with the first icon and title, matching the one tab created as on.
            profile.Leaderboardicon.sprite = profile.Licons[0];
            profile.Leaderboardtxt = UI.Text("LeaderboardTitle", p, "CURRENT BEST GAME");
            ToggleGroup tabs = UI.Group("LeaderboardTabs", p);
            // Only the first tab starts on, and the group then keeps one tab on at a time.
            profile.Currentbestgametoggle = UI.Toggle("CurrentBestGameTab", tabs.transform, tabs, true, profile.Currentbestgamebtn);
            profile.Reserveaccounttoggle = UI.Toggle("ReserveAccountTab", tabs.transform, tabs, false, profile.ReserveAccountbtn);
            profile.LeadingCurrencytoggle = UI.Toggle("LeadingCurrencyTab", tabs.transform, tabs, false, profile.LeadingCurrenybtn);
            profile.LeaderboardContent = UI.Obj("LeaderboardContent", p);

            // Each row prefab gets its children in the order written here, which is their order
            // under the row.
            GameObject row = Runtime.Prefab(UI.Obj("LeaderboardRow", null));
            UI.Image("Background", row.transform);
            UI.Text("Rank", row.transform);
            UI.Image("Avatar", row.transform);
            UI.Text("Name", row.transform);
            UI.Text("Skill", row.transform);
            UI.Text("Amount", row.transform);
            profile.LeaderboardInfo = row;

            // The second row prefab has Flag and Country where the first has Avatar and Skill.
            GameObject currencyRow = Runtime.Prefab(UI.Obj("LeaderboardCurrencyRow", null));
            UI.Image("Background", currencyRow.transform);
            UI.Text("Rank", currencyRow.transform);
            UI.Image("Flag", currencyRow.transform);
            UI.Text("Country", currencyRow.transform);
            UI.Text("Amount", currencyRow.transform);
            profile.LeaderboardInfo2 = currencyRow;
        }

        /// <summary>Avatar toggles are named by avatar id; choosing one shows it at once.</summary>
        static void AvatarPanel(Transform p)
        {
            Transform panel = UI.Panel("AvatarSelectionScreen", p, 0f).transform;
            profile.AvatarSelectionScreen = panel.gameObject;
            ToggleGroup avatars = UI.Group("AvatarToggles", panel);
            profile.avatartogglegroup = avatars;
            // Five toggles named "0" to "4" are created, and only id 0 starts on.
            for (int id = 0; id < 5; id++)
            {
                // The callback ignores the toggle's own state and passes the whole group to
                // GetActiveToggle, so it runs for the toggle turning off as well as the one
                // turning on.
                UI.Toggle(id.ToString(), avatars.transform, avatars, id == 0, t => profile.GetActiveToggle(avatars));
            }
            UI.Button("AvatarCloseButton", panel, "X", profile.AvatarClosebtn);
        }

        /// <summary>
        /// The music and sfx groups each hold an on and an off toggle; the on toggle's change
        /// sets the volume (turning the off toggle on turns it off).
        /// </summary>
        static void SettingPanel(Transform p)
        {
            Transform panel = UI.Panel("SettingScreen", p, 0f).transform;
            profile.SettingScreen = panel.gameObject;
            ToggleGroup music = UI.Group("MusicToggles", panel);
            // Only the on toggles carry handlers. Choosing the off toggle turns the on toggle off
            // through the group, and that change reaches MusicSet.
            UI.Toggle("OnBtnMusic", music.transform, music, true, profile.MusicSet);
            UI.Toggle("OFFbtnMusic", music.transform, music);
            profile.Musictogglegroup = music;
            ToggleGroup sfx = UI.Group("SfxToggles", panel);
            // The sfx group repeats the music layout, with SFXSet on its on toggle.
            UI.Toggle("OnBtnSfx", sfx.transform, sfx, true, profile.SFXSet);
            UI.Toggle("OFFbtnSfx", sfx.transform, sfx);
            profile.sfxtogglegroup = sfx;
            UI.Button("SettingCloseButton", panel, "X", profile.SettingClosebtn);
        }

        /// <summary>Help sections open from their headings; closing help hides them all again.</summary>
        static void HelpPanel(Transform p)
        {
            Transform panel = UI.Panel("HelpScreen", p, 0f).transform;
            profile.HelpScreen = panel.gameObject;
            profile.HelpContent = UI.Obj("HelpContent", panel);
            // The number of titles sets the size of HelpContentData and how many sections and
            // headings are made.
            string[] sections = { "ABOUT MAKING MONEY", "HOW TO PLAY", "TRADE DIRECTION", "CARDS" };
            profile.HelpContentData = new GameObject[sections.Length];
            for (int i = 0; i < sections.Length; i++)
            {
                // Each section starts hidden until its heading is clicked.
                GameObject section = UI.Obj("HelpSection" + i, profile.HelpContent.transform, false);
                UI.Text("Text", section.transform, sections[i]);
                profile.HelpContentData[i] = section;
                // section is declared inside the loop, so each heading's lambda keeps its own
                // section.
                UI.Button("HelpHeading" + i, profile.HelpContent.transform, sections[i], () => section.SetActive(true));
            }
            UI.Button("HelpCloseButton", panel, "X", profile.HelpClosebtn);
        }
    }
}
