/*
 * Drives the sign-in UI. Three panels (login, register, forgot password) share one canvas, and
 * each switch fades a panel's CanvasGroup alpha to zero with iTween. The oncomplete message of
 * each fade names a handler on this object that hides the old panel, clears its fields and shows
 * the next one. Login, Register and the Facebook path each assign their response callback on
 * WebService.instance before sending the request, so a later assignment replaces an earlier one. A
 * successful login or signup fades the whole signup canvas out and shows the player profile
 * canvas, and BacktoLogin reverses that. Start reads saved credentials from GameManager and
 * LoginManager, so both must be ready when it runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Facebook.Unity;

public class SignupScreenManager : MonoBehaviour
{
    /// <summary>
    /// Root objects of the three panels. Start reads a CanvasGroup from each, so each one needs
    /// that component.
    /// </summary>
    public GameObject LoginScreenObj;
    public GameObject RegisterScreenObj;
    public GameObject ForgotPasswordScreenObj;

    /// <summary>
    /// Cached in Start. Alpha drives the fades, while interactable and blocksRaycasts decide which
    /// panel takes input.
    /// </summary>
    CanvasGroup LoginScreenCg;
    CanvasGroup RegisterScreenCg;
    CanvasGroup ForgotPasswordScreenCg;
    [SerializeField()]
    public UnityEngine.UI.Dropdown CountryDropDown;
    /// <summary>
    /// Carries a countrydropdownfill component whose countryname is read as the chosen country when
    /// registering. It is shown only while the register panel is active.
    /// </summary>
    public GameObject CountryDropDownlist;



    public InputField LoginEmail;
    public InputField LoginPassword;
    public Text LoginerrorText;
    public InputField ForgotPasswordEmail;
    public Text ForgotPassworderrorText;
    public InputField RegisterUsername;
    public InputField RegisterEmail;
    public InputField RegisterPassword;
    public InputField RegisterRePassword;
    public Text RegistererrorText;
    /// <summary>
    /// When on, a successful login saves the response through LoginManager, and the login fields
    /// keep their text when the profile screen opens.
    /// </summary>
    public Toggle Rememberlogin;

    /// <summary>
    /// The whole signup canvas and the profile canvas. LoinSuccessful and BacktoLogin fade between
    /// them.
    /// </summary>
    public CanvasGroup SignupCanvasobj;
    public CanvasGroup PlayerProfileCanvasobj;

    /*************************************** Animation Method Section *******************************/

    void Start()
    {
        LoginScreenCg = LoginScreenObj.GetComponent<CanvasGroup>();
        RegisterScreenCg = RegisterScreenObj.GetComponent<CanvasGroup>();
        ForgotPasswordScreenCg = ForgotPasswordScreenObj.GetComponent<CanvasGroup>();

        // Prefills the form from stored credentials. The toggle is switched on only when both the
        // email and the password are present.
        if (GameManager.Instance.GetLoginEmail() != null)
        {
            LoginEmail.text = GameManager.Instance.GetLoginEmail();
        }
        if (GameManager.Instance.GetLoginPassword() != null)
        {
            LoginPassword.text = GameManager.Instance.GetLoginPassword();
        }
        if (GameManager.Instance.GetLoginEmail() != null && GameManager.Instance.GetLoginPassword() != null)
        {
            Rememberlogin.isOn = true;
        }
        // With a saved session, the stored user ID goes into the email field and Login runs at
        // once, using the same validation and request as the login button.
        if (LoginManager.IsLoggedin())
        {
            GameManager.Instance.pinfo.UserID = LoginManager.GetUserID();
            LoginEmail.text = GameManager.Instance.pinfo.UserID;
            Login();
        }

        GameManager.Instance.currentScreen = GameManager.ScreenManager.LoginScreen;

        // Facebook profile results are delivered to SetDataFromFB.
        FBMananger.instance.onProfileReceived = SetDataFromFB;
    }


    /// <summary>
    /// Fills the register form from Facebook data, then calls RegisterWithFB with the raw values
    /// whatever the outcome. That method stops the attempt only when location is null or empty.
    /// </summary>
    void SetDataFromFB(bool success, string email = null, string name = null, string fbid = null, string location = null)
    {
        Debug.Log("Success");
        bool problemInFetching = false;
        if (success)
        {
            if (email != null)
            {
                RegisterEmail.text = email;
            }
            else
            {
                problemInFetching = true;
            }
            if (name != null)
            {
                // Only the first space-separated word is kept, so "Alpha Beta" becomes "Alpha".
                RegisterUsername.text = name.Split(' ')[0];
            }
            else
            {
                problemInFetching = true;
            }
            if (location == null)
            {
                problemInFetching = true;
            }
            else
            {
                // Picks the first entry whose CountryName appears in the upper-cased location,
                // e.g. "Paris, France" matches an entry stored as FRANCE. The comparison is
                // case-sensitive, so only entries stored in upper case can match. With no match
                // the value passed to the dropdown is -1.
                int currspinneridx = -1;
                for (int i = 0; i < CountryAndCurrency.countrycurrency.Count; i++)
                {
                    Debug.Log("Loc:" + location.ToUpper() + " list:" + CountryAndCurrency.countrycurrency[i].CountryName);
                    if (location.ToUpper().Contains(CountryAndCurrency.countrycurrency[i].CountryName))
                    {
                        currspinneridx = i;
                        break;
                    }
                }
                CountryDropDown.value = currspinneridx;
                CountryDropDown.RefreshShownValue();
            }
        }
        RegisterWithFB(email, fbid, name, location);
    }

    private void DropdownSet(bool set)
    {
        CountryDropDownlist.SetActive(set);
    }
    // Fade methods
    public void RegisterScreenFadeOut()
    {
        // Fades from the current alpha to 0 over 0.3 s. iTween then sends
        // RegisterAnimactionComplete to this gameObject, so the handler names must match these
        // strings.
        iTween.ValueTo(RegisterScreenObj, iTween.Hash("from", RegisterScreenCg.alpha, "to", 0, "time", 0.3f,
        "onupdate", (System.Action<object>)((newVal) =>
        {
            RegisterScreenCg.alpha = (float)newVal;
        }),
         "oncomplete", "RegisterAnimactionComplete", "oncompletetarget", this.gameObject));

    }

    /// <summary>
    /// The flag picks the destination: true ends in LoginAnimationRegisterComplete, and false ends
    /// in LoginAnimationForgotPasswordComplete.
    /// </summary>
    public void LoginScreenFadeOut(bool RegisterScreen)
    {
        iTween.ValueTo(LoginScreenObj, iTween.Hash("from", LoginScreenCg.alpha, "to", 0, "time", 0.3f,
        "onupdate", (System.Action<object>)((newVal) =>
        {
            LoginScreenCg.alpha = (float)newVal;
        }), "oncomplete", RegisterScreen ? "LoginAnimationRegisterComplete" : "LoginAnimationForgotPasswordComplete", "oncompletetarget", this.gameObject));

    }

    public void ForgotPasswordScreenFadeOut()
    {
        iTween.ValueTo(ForgotPasswordScreenObj, iTween.Hash("from", ForgotPasswordScreenCg.alpha, "to", 0, "time", 0.3f,
        "onupdate", (System.Action<object>)((newVal) =>
        {
            ForgotPasswordScreenCg.alpha = (float)newVal;
        }),
         "oncomplete", "ForgotPasswordAnimationComplete", "oncompletetarget", this.gameObject));

    }

    /// <summary>
    /// Completion handlers run once the fade reaches 0. Each hides the old panel, clears its
    /// fields, then shows the next panel with alpha back at 1.
    /// </summary>
    void ForgotPasswordAnimationComplete()
    {
        ForgotPasswordScreenSet(false);
        ResetForgotPassword();
        ResetRegister();
        LoginScreenSet(true);

    }
    void LoginAnimationForgotPasswordComplete()
    {
        LoginScreenSet(false);
        ResetLogin();
        ForgotPasswordScreenSet(true);
    }

    void LoginAnimationRegisterComplete()
    {
        LoginScreenSet(false);
        ResetLogin();
        RegisterScreenSet(true);
    }

    void RegisterAnimactionComplete()
    {
        RegisterScreenSet(false);
        ResetRegister();
        LoginScreenSet(true);
        // Leaving the register panel also logs out of Facebook when a session exists.
        if (FB.IsLoggedIn)
            FB.LogOut();

    }
    /// <summary>
    /// Showing restores alpha and refills saved credentials. Hiding only disables input and leaves
    /// alpha to the fade or the caller.
    /// </summary>
    void LoginScreenSet(bool set)
    {
        if (set)
        {
            LoginScreenCg.alpha = 1f;
            if (GameManager.Instance.GetLoginEmail() != null)
            {
                LoginEmail.text = GameManager.Instance.GetLoginEmail();
            }
            if (GameManager.Instance.GetLoginPassword() != null)
            {
                LoginPassword.text = GameManager.Instance.GetLoginPassword();
            }
        }
        LoginScreenCg.interactable = set;
        LoginScreenCg.blocksRaycasts = set;
    }
    void RegisterScreenSet(bool set)
    {
        if (set)
        {
            RegisterScreenCg.alpha = 1f;
        }
        // The country list is shown and hidden together with the register panel.
        DropdownSet(set);
        RegisterScreenCg.interactable = set;
        RegisterScreenCg.blocksRaycasts = set;
    }
    void ForgotPasswordScreenSet(bool set)
    {
        if (set)
        {
            ForgotPasswordScreenCg.alpha = 1f;
        }
        ForgotPasswordScreenCg.interactable = set;
        ForgotPasswordScreenCg.blocksRaycasts = set;
    }
    void SignupScreenSet(bool set)
    {
        if (set)
        {
            SignupCanvasobj.alpha = 1f;
        }
        SignupCanvasobj.interactable = set;
        SignupCanvasobj.blocksRaycasts = set;
    }

    void PlayerProfileScreenSet(bool set)
    {

        // Disabling and then enabling the component makes Unity call its OnDisable and OnEnable.
        // This happens whether set is true or false.
        PlayerProfileCanvasobj.GetComponent<PlayerProfileScreenManager>().enabled = false;
        PlayerProfileCanvasobj.GetComponent<PlayerProfileScreenManager>().enabled = true;


        if (set)
        {

            PlayerProfileCanvasobj.alpha = 1f;
        }

        PlayerProfileCanvasobj.interactable = set;
        PlayerProfileCanvasobj.blocksRaycasts = set;

        // Every form is cleared here. The login fields keep their contents only when Rememberlogin
        // is on.
        ResetForgotPassword();
        ResetRegister();
        if (!Rememberlogin.isOn)
        {
            ResetLogin();
        }

    }

    /*********************** Animation Method Section End **************************************/

    void CountryDropDownValueSet()
    {

        // Rebuilds the options from CountryAndCurrency. The first character is kept as stored and
        // the rest is lower-cased, so FRANCE becomes France.
        CountryDropDown.ClearOptions();
        for (int i = 0; i < CountryAndCurrency.countrycurrency.Count; i++)
        {

            string CountryName = CountryAndCurrency.countrycurrency[i].CountryName;
            CountryName = CountryName[0] + CountryName.Substring(1).ToLower();
            CountryDropDown.options.Add(new UnityEngine.UI.Dropdown.OptionData(CountryName));

        }

        CountyDropDownCaptionSet();

    }

    void CountyDropDownCaptionSet()
    {
        // Placeholder caption drawn at half alpha. OnvalueChangeCountryDropdown raises it to full
        // alpha once a country is picked.
        CountryDropDown.captionText.text = "COUNTRY";
        CountryDropDown.captionText.color = new Color(255f, 255f, 255f, 0.5f);
    }

    public void OnvalueChangeCountryDropdown()
    {
        CountryDropDown.captionText.color = new Color(255f, 255f, 255f, 1f);
    }
    /// <summary>
    /// Forces lower case on every edit. OnValueChangeEmail does the same.
    /// </summary>
    public void OnValueChange(InputField inputField)
    {
        inputField.text = inputField.text.ToLower();
    }

    public void OnValueChangeEmail(InputField inputField)
    {
        inputField.text = inputField.text.ToLower();
    }

    // Input validation method
    string LoginInputValidation()
    {

        // Returns the message to show, or null when the input passes, and callers treat null as
        // success. The password is not checked here.
        if (LoginEmail.text == string.Empty || !IsValidEmail(LoginEmail.text))
        {
            return "**PLEASE ENTER A VALID EMAIL";
        }
        return null;
    }

    string ForgotPasswordInputValidation()
    {
        if (ForgotPasswordEmail.text == string.Empty || !IsValidEmail(ForgotPasswordEmail.text))
        {
            return "**PLEASE ENTER A VALID EMAIL";
        }
        return null;
    }
    string RegisterInputValidation()
    {

        // Checks run in order and the first failure wins: a username under 3 characters, then an
        // email failing IsValidEmail, then an empty countryname. The two password fields are not
        // compared.
        if (RegisterUsername.text == string.Empty || RegisterUsername.text.Length < 3)
        {
            return "**PLEASE ENTER A VALID USERNAME";
        }

        if (RegisterEmail.text == string.Empty || !IsValidEmail(RegisterEmail.text))
        {
            return "**PLEASE ENTER A VALID EMAIL";
        }

        if (CountryDropDownlist.GetComponent<countrydropdownfill>().countryname == string.Empty)
        {

            return "**PLEASE SELECT A COUNTRY";
        }
        return null;
    }

    /// <summary>
    /// Empty handlers passed to GenericPopup for its buttons.
    /// </summary>
    void popupokbtn()
    {
    }
    /// <summary>
    /// The OK button on the reset-sent popup returns to the login panel through the forgot-password
    /// fade.
    /// </summary>
    void forgotpasswordokbtn()
    {
        ForgotPasswordScreenFadeOut();
    }
    void popupCancelbtn()
    {

    }

    // Login method

    public void Login()
    {
        string error = LoginInputValidation();
        if (error != null)
        {
            LoginerrorText.text = error;
        }
        else
        {
            LoginerrorText.text = null;

            // The callback is assigned before the request is sent, so it is in place when
            // WebService answers.
            WebService.instance.onLogin = (wsr) => OnLoginResponse(wsr);
            WebService.instance.Login(LoginEmail.text, LoginPassword.text);
        }
    }

    /// <summary>
    /// Used by email login, by the auto-login in Start, and by RegisterWithFB. RegisterWithFB
    /// passes changeUserID false because it has already set UserID to the Facebook email.
    /// </summary>
    public void OnLoginResponse(WebServiceResult wsr, bool changeUserID = true)
    {
        if (wsr.success)
        {
            NDebug.Log("Login successfully x " + wsr.jsonResponse);
            if (changeUserID) GameManager.Instance.pinfo.UserID = LoginEmail.text;
            GameManager.Instance.SetLoginStatus();

            // wsr.data must be a dictionary holding a user_id that int.Parse accepts. Otherwise
            // this throws and none of the later steps run.
            GameManager.Instance.pinfo.uniqueUserId = int.Parse(((Dictionary<string, object>)wsr.data)["user_id"].ToString());
            NDebug.Log("\nnew id: " + GameManager.Instance.pinfo.uniqueUserId);
            GameManager.Instance.pinfo.UpdatePlayerinfo(wsr.data);
            PlayerProfileScreenManager.Instance.ServerstatusSet();
            // Profile data is applied first because ConnectToPhoton reads UserID and Username from
            // pinfo. LoinSuccessful then starts the fade to the profile screen.
            ConnectToPhoton();
            GameManager.Instance.loginstatus = GameManager.LoginStatus.LoginWithEmail;

            LoinSuccessful();

            PlayerPrefs.SetInt("_localCurrency", GameManager.Instance.pinfo.LocalCurrencyCode);
            PlayerPrefs.SetInt("_foreignCurrency", GameManager.Instance.pinfo.ForeignCurrencyCode);

            // Remember-me saves the raw JSON response, and turning it off deletes any earlier
            // save.
            if (Rememberlogin.isOn == true) { LoginManager.SaveLogin(wsr.jsonResponse); }
            else
            {
                LoginManager.DeleteSavedLogin();
            }

            // When the SDK is initialised, a read-permission login runs only if the profile has a
            // Facebook ID and no session exists. Otherwise the login is queued in onInit without
            // the ID check, and the callback clears onInit after it runs.
            if (FB.IsInitialized)
            {
                if (!string.IsNullOrEmpty(GameManager.Instance.pinfo.FBID) && !FB.IsLoggedIn)
                {
                    var perms = new List<string>() { "public_profile", "email", "user_friends" };
                    FB.LogInWithReadPermissions(perms, (r) =>
                    {
                        if (FB.IsLoggedIn)
                        {
                            Debug.Log("Login successful");
                        }
                        else
                        {
                            Debug.Log("Login failed");
                        }
                    });
                }
            }
            else
            {
                FBMananger.instance.onInit = () =>
                {
                    var perms = new List<string>() { "public_profile", "email", "user_friends" };
                    FB.LogInWithReadPermissions(perms, (r) =>
                    {
                        if (FB.IsLoggedIn)
                        {
                            Debug.Log("Login successful");
                        }
                        else
                        {
                            Debug.Log("Login failed");
                        }
                        FBMananger.instance.onInit = null;
                    });
                };
            }
        }
        else
        {
            GenericPopup.Instance.PopupMessage("ERROR", wsr.message.ToUpper(), "OKAY", popupokbtn, popupCancelbtn);


        }

    }

    /// <summary>
    /// Passes the player identity to ConnectionManager and installs a callback that shows a popup
    /// on failure, then starts the connection.
    /// </summary>
    public void ConnectToPhoton()
    {
        ConnectionManager.I.UserId = GameManager.Instance.pinfo.UserID;
        ConnectionManager.I.PlayerName = GameManager.Instance.pinfo.Username;
        ConnectionManager.I.OnServerConnected = (success, message) =>
        {
            if (success)
                Debug.Log("Connected to server");
            else
                GenericPopup.Instance.PopupMessage("CAN NOT CONNECT", message.ToUpper(), "OKAY", popupokbtn, popupCancelbtn);
        };
        ConnectionManager.I.ConnectToServer();
    }

    public void ForgotPassword()
    {
        // Validation runs twice, once to test and once to fetch the message, and both calls read
        // the same field.
        if (ForgotPasswordInputValidation() != null)
        {

            ForgotPassworderrorText.color = Color.red;
            ForgotPassworderrorText.text = ForgotPasswordInputValidation();

        }
        else
        {
            ForgotPassworderrorText.text = null;
            // On success, the popup's OK button runs forgotpasswordokbtn, which fades back to
            // login.
            WebService.instance.onForgotPasswordResponse = new WebService.ResponseReceived((WebServiceResult wsr) =>
            {
                if (wsr.success)
                {

                    GenericPopup.Instance.PopupMessage("SEND SUCCESSFUL", wsr.message.ToUpper(), "OKAY", forgotpasswordokbtn, popupCancelbtn);

                }
                else
                {

                    GenericPopup.Instance.PopupMessage("ERROR", wsr.message.ToUpper(), "OKAY", popupokbtn, popupCancelbtn);

                }
            });
            WebService.instance.ForgotPassword(ForgotPasswordEmail.text);
        }

    }
    // Register method
    public void Register()
    {
        if (RegisterInputValidation() != null)
        {
            RegistererrorText.text = RegisterInputValidation();
        }
        else
        {
            RegistererrorText.text = null;
            // Registration clears the login status and any saved login, whatever Rememberlogin is
            // set to.
            WebService.instance.onSignup = new WebService.ResponseReceived((WebServiceResult wsr) =>
            {
                if (wsr.success)
                {
                    Debug.Log("Registered successfully");
                    ConnectToPhoton();
                    GameManager.Instance.RemoveLoginStatus();
                    LoginManager.DeleteSavedLogin();
                    // Parses user_id the same way as OnLoginResponse, so a missing or non-numeric
                    // value throws.
                    GameManager.Instance.pinfo.uniqueUserId = int.Parse(((Dictionary<string, object>)wsr.data)["user_id"].ToString());
                    LoinSuccessful();
                    GameManager.Instance.UpdatePlayerScoreOnly();

                    // Only the local currency is cached, and the foreign currency key is removed.
                    PlayerPrefs.DeleteKey("_foreignCurrency");
                    PlayerPrefs.SetInt("_localCurrency", GameManager.Instance.pinfo.LocalCurrencyCode);


                }
                else
                {
                    Debug.Log("Registration failed : " + wsr.message);
                    GenericPopup.Instance.PopupMessage("ERROR", wsr.message.ToUpper(), "OKAY", popupokbtn, popupCancelbtn);
                }
            });
            // PlayerCreate fills pinfo first, because Signup sends pinfo.GetJSON() along with the
            // email, password and upper-cased country.
            GameManager.Instance.PlayerCreate(RegisterUsername.text, RegisterEmail.text, CountryDropDownlist.GetComponent<countrydropdownfill>().countryname.ToUpper());
            WebService.instance.Signup(RegisterEmail.text, RegisterPassword.text, CountryDropDownlist.GetComponent<countrydropdownfill>().countryname.ToUpper(), GameManager.Instance.pinfo.GetJSON());

        }


    }

    /// <summary>
    /// Sends a signup with the Facebook email and a constant password. A successful reply whose
    /// message contains "login" is treated as an existing account and handed to OnLoginResponse.
    /// </summary>
    public void RegisterWithFB(string email, string fbid, string username, string country)
    {
        RegistererrorText.text = null;
        WebService.instance.onSignup = new WebService.ResponseReceived((WebServiceResult wsr) =>
        {
            if (wsr.success)
            {
                if (wsr.message.Contains("login"))
                {
                    GameManager.Instance.pinfo.UserID = email;
                    OnLoginResponse(wsr, false);
                    return;
                }
                Debug.Log("Registered successfully");
                ConnectToPhoton();
                GameManager.Instance.RemoveLoginStatus();
                LoginManager.DeleteSavedLogin();
                GameManager.Instance.pinfo.uniqueUserId = int.Parse(((Dictionary<string, object>)wsr.data)["user_id"].ToString());
                LoinSuccessful();
                GameManager.Instance.UpdatePlayerScoreOnly();
            }
            else
            {
                Debug.Log("Registration failed : " + wsr.message);
                GenericPopup.Instance.PopupMessage("ERROR", wsr.message.ToUpper(), "OKAY", popupokbtn, popupCancelbtn);
            }

        });
        // The callback is already installed, but with no country the request is never sent and
        // only a failure popup appears.
        if (string.IsNullOrEmpty(country))
        {
            GenericPopup.Instance.PopupMessage("Facebook Signup failed", "Unable to fetch details from facebook,\ntry registering with email", () => { });
            return;
        }
        GameManager.Instance.PlayerCreate(username, email, country);
        WebService.instance.Signup(email, "MMPasswordMM", country, GameManager.Instance.pinfo.GetJSON());
    }

    /// <summary>
    /// Clears the fields and error text. ResetRegister also restores the placeholder country
    /// caption.
    /// </summary>
    void ResetLogin()
    {
        LoginEmail.text = string.Empty;
        LoginPassword.text = string.Empty;
        LoginerrorText.text = string.Empty;
    }

    void ResetRegister()
    {
        RegisterUsername.text = string.Empty;
        RegisterEmail.text = string.Empty;
        RegisterPassword.text = string.Empty;
        RegisterRePassword.text = string.Empty;
        CountyDropDownCaptionSet();
        RegistererrorText.text = string.Empty;
    }

    void ResetForgotPassword()
    {
        ForgotPasswordEmail.text = string.Empty;
        ForgotPassworderrorText.text = string.Empty;
    }

    bool IsValidEmail(string strIn)
    {
        string strRegex = @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
        return Regex.IsMatch(strIn, strRegex);
    }




    // Successfully login! now initial animation
    public void LoinSuccessful()
    {

        // Fades the whole signup canvas. LoinSuccessfulAnimationComplete then hides the register
        // panel, makes the login panel visible and shows the profile screen.
        iTween.ValueTo(SignupCanvasobj.gameObject, iTween.Hash("from", SignupCanvasobj.alpha, "to", 0, "time", 0.3f,
       "onupdate", (System.Action<object>)((newVal) =>
       {
           SignupCanvasobj.alpha = (float)newVal;
       }),
        "oncomplete", "LoinSuccessfulAnimationComplete", "oncompletetarget", this.gameObject));

    }

    public void BacktoLogin()
    {

        // Reverse path: fades the profile canvas, then BacktoLoginSuccessfulAnimationComplete
        // restores the signup canvas on an empty login panel.
        iTween.ValueTo(PlayerProfileCanvasobj.gameObject, iTween.Hash("from", PlayerProfileCanvasobj.alpha, "to", 0, "time", 0.3f,
       "onupdate", (System.Action<object>)((newVal) =>
       {
           PlayerProfileCanvasobj.alpha = (float)newVal;
       }),
        "oncomplete", "BacktoLoginSuccessfulAnimationComplete", "oncompletetarget", this.gameObject));

    }

    void TempSignupSuccessful()
    {
        RegisterScreenCg.alpha = 0;

    }
    void BacktoLoginSuccessfulAnimationComplete()
    {
        SignupScreenSet(true);
        PlayerProfileScreenSet(false);
        RegisterScreenSet(false);
        // Alpha is zeroed here because RegisterScreenSet(false) leaves it unchanged.
        RegisterScreenCg.alpha = 0;
        LoginScreenSet(true);
        ResetLogin();
    }

    void LoinSuccessfulAnimationComplete()
    {
        RegisterScreenSet(false);
        RegisterScreenCg.alpha = 0;
        // The login panel is made visible inside the signup canvas before that canvas is hidden.
        LoginScreenSet(true);
        SignupScreenSet(false);
        PlayerProfileScreenSet(true);
    }

    /// <summary>
    /// Plays the shared button sound for UI buttons.
    /// </summary>
    void ButtonSoundPlay()
    {
        SoundManager.instance.ButtonSound();
    }
}
