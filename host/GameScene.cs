/*
 * Builds the Game scene in code. Build creates the managers, then one root canvas, then each
 * screen in turn, and wires the cross references last. The static fields carry what one builder
 * makes to the later builders and wiring steps, so Build's call order has to hold: Signup and
 * Profile before Setup, and every builder before WireSetup and WirePlay. Popups and Overlay add
 * the message popup and a loading overlay; Overlay is public so other scenes can reuse it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// The Game scene as its scene file would hold it: the managers first (GameManager wakes before
    /// the screens that read it), then the screens under one canvas. Each part is built in its own
    /// file; Wire joins the references between parts once all of them exist.
    /// </summary>
    public static partial class GameScene
    {
        /// <summary>
        /// These fields are shared across the partial files. The builders set them and later
        /// builders and the Wire methods read them.
        /// </summary>
        static Transform canvas;
        static SignupScreenManager signup;
        static PlayerProfileScreenManager profile;
        static GameObject selectionCanvas, lobbyCanvas, gameScreen;

        /// <summary>
        /// The order is fixed by reads. The canvas must exist before any screen, Profile must come
        /// before Setup, and the two Wire calls come last so every field they read is already set.
        /// </summary>
        public static void Build()
        {
            Managers();
            canvas = UI.Obj("Canvas", null).transform;
            Signup();
            Profile();
            Setup();
            Play();
            Popups();
            Ads();
            WireSetup();
            WirePlay();
        }

        static void Managers()
        {
            GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
            // The status text sits under the GameManager object, not under the canvas.
            gameManager.statusText = UI.Text("StatusText", gameManager.transform);

            GameObject sound = new GameObject("SoundManager");
            sound.AddComponent<SoundManager>();
            // Seven AudioSource children are created in array order, so BackGround is child 0.
            foreach (string name in new[] { "BackGround", "Sfx1", "Sfx2", "Sfx3", "Sfx4", "Sfx5", "Sfx6" })
            {
                GameObject source = new GameObject(name);
                source.transform.SetParent(sound.transform, false);
                source.AddComponent<AudioSource>();
            }
            // bgSource takes child 0, which works only while BackGround stays first in the array.
            sound.GetComponent<SoundManager>().bgSource = sound.transform.GetChild(0).GetComponent<AudioSource>();

            // Four data components share the single GameData object.
            GameObject data = new GameObject("GameData");
            data.AddComponent<CountryAndCurrency>();
            data.AddComponent<ProductManager>();
            data.AddComponent<ProspectBusinessCard>();
            data.AddComponent<LeaderBoardManager>();
            // Each of these managers gets its own root object, and no reference is kept.
            new GameObject("StatusServer").AddComponent<StatusServer>();
            new GameObject("LoginManager").AddComponent<LoginManager>();
            new GameObject("FBMananger").AddComponent<FBMananger>();
        }

        static void Signup()
        {
            // The signup panel is given no alpha argument, unlike the register and forgot-password
            // panels, which pass 0f.
            CanvasGroup signupCanvas = UI.Panel("SignupCanvas", canvas);
            signup = signupCanvas.gameObject.AddComponent<SignupScreenManager>();
            signup.SignupCanvasobj = signupCanvas;

            Transform login = UI.Panel("LoginScreen", signupCanvas.transform).transform;
            signup.LoginScreenObj = login.gameObject;
            signup.LoginEmail = UI.Input("LoginEmail", login, signup.OnValueChange);
            signup.LoginPassword = UI.Input("LoginPassword", login);
            signup.LoginerrorText = UI.Text("LoginErrorText", login);
            signup.Rememberlogin = UI.Toggle("RememberLogin", login);
            UI.Button("LoginButton", login, "LOGIN", signup.Login);
            // LoginScreenFadeOut takes true for the register screen and false for the
            // forgot-password screen.
            UI.Button("RegisterButton", login, "REGISTER", () => signup.LoginScreenFadeOut(true));
            UI.Button("ForgotPasswordButton", login, "FORGOT PASSWORD?", () => signup.LoginScreenFadeOut(false));
            // FBMananger.instance is read on each click rather than at build time, so it relies on
            // the FBMananger object created in Managers.
            UI.Button("FacebookButton", login, "SIGN UP WITH FACEBOOK", () => FBMananger.instance.ConnectToFacebookButton());

            Transform register = UI.Panel("RegisterScreen", signupCanvas.transform, 0f).transform;
            signup.RegisterScreenObj = register.gameObject;
            signup.RegisterUsername = UI.Input("RegisterUsername", register);
            signup.RegisterEmail = UI.Input("RegisterEmail", register, signup.OnValueChangeEmail);
            signup.RegisterPassword = UI.Input("RegisterPassword", register);
            signup.RegisterRePassword = UI.Input("RegisterRePassword", register);
            signup.CountryDropDown = UI.Dropdown("CountryDropDown", register, "COUNTRY", signup.OnvalueChangeCountryDropdown);
            // CountryList builds the list object under the register screen and returns it.
            signup.CountryDropDownlist = CountryList(register);
            signup.RegistererrorText = UI.Text("RegisterErrorText", register);
            UI.Button("RegisterSubmitButton", register, "REGISTER", signup.Register);
            UI.Button("RegisterBackButton", register, "BACK", signup.RegisterScreenFadeOut);

            Transform forgot = UI.Panel("ForgotPasswordScreen", signupCanvas.transform, 0f).transform;
            signup.ForgotPasswordScreenObj = forgot.gameObject;
            signup.ForgotPasswordEmail = UI.Input("ForgotPasswordEmail", forgot, signup.OnValueChangeEmail);
            signup.ForgotPassworderrorText = UI.Text("ForgotPasswordErrorText", forgot);
            UI.Button("ForgotPasswordSendButton", forgot, "SEND", signup.ForgotPassword);
            UI.Button("ForgotPasswordBackButton", forgot, "BACK", signup.ForgotPasswordScreenFadeOut);
        }

        /// <summary>
        /// The country list of the register screen (shown only with that screen); its caption is the
        /// Text at child 1 of child 1.
        /// </summary>
        static GameObject CountryList(Transform parent)
        {
            // The list starts inactive.
            GameObject list = UI.Obj("CountryDropDownList", parent, false);
            DropDownList dropDown = list.AddComponent<DropDownList>();
            UI.Obj("Overlay", list.transform);
            // Overlay is added first, which makes MainButton child 1. Inside MainButton, Image
            // comes before Text, giving the Text the child 1 of child 1 position the caption is
            // found at.
            Transform button = UI.Obj("MainButton", list.transform).transform;
            UI.Image("Image", button);
            UI.Text("Text", button, "COUNTRY");
            // The fill component gets the list's DropDownList and the sprite for its items.
            countrydropdownfill fill = list.AddComponent<countrydropdownfill>();
            fill.countrydropdown = dropDown;
            fill.dp = UI.Sprite("CountryItem");
            return list;
        }

        /// <summary>The message popup, and the loading overlay that spins while logging in.</summary>
        static void Popups()
        {
            GenericPopup popup = UI.Add<GenericPopup>("GenericPopup", canvas);
            Transform box = UI.Obj("Popup", popup.transform).transform;
            popup.popupObj = box.gameObject;
            popup.titleText = UI.Text("PopupTitle", box);
            popup.messageText = UI.Text("PopupMessage", box);
            // Both labels start empty, and their Text components are stored so the popup can
            // relabel the buttons on each use.
            popup.okButton = UI.Button("PopupOkButton", box, "");
            popup.okButtonText = popup.okButton.GetComponentInChildren<Text>();
            popup.cancelButton = UI.Button("PopupCancelButton", box, "");
            popup.cancelButtonText = popup.cancelButton.GetComponentInChildren<Text>();
            popup.closeButton = UI.Button("PopupCloseButton", box, "X");

            // The overlay is added after the popup, so as a later sibling on the canvas it draws
            // over it.
            Overlay(canvas);
        }

        /// <summary>The loading overlay, hidden and still until something shows it.</summary>
        public static void Overlay(Transform parent)
        {
            // The overlay's LoadingCanvas starts inactive and the component is disabled, so
            // nothing spins until something turns them on.
            LoadingOverlay overlay = UI.Add<LoadingOverlay>("LoadingOverlay", parent);
            overlay.canvas = UI.Obj("LoadingCanvas", overlay.transform, false);
            overlay.indicator = UI.Image("LoadingIndicator", overlay.canvas.transform).transform;
            overlay.enabled = false;
        }
    }
}
