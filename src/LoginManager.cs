/*
 * Keeps a login flag and user ID in PlayerPrefs through static methods, so they persist across app
 * runs; the component itself only makes sure one instance survives scene loads and later copies
 * destroy themselves.
 */
using UnityEngine;

public class LoginManager : MonoBehaviour
{
    protected const string _IsLoggedin = "isLoggedin";
    protected const string _LoginData = "LoginData";
    protected const string _UserID = "UserID";

    public static LoginManager instance;
    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this) {
            Destroy(gameObject);
        }
    }

    public static bool IsLoggedin() {
        // Only the exact value SaveLogin writes counts, so the default 0 or any other stored
        // number reads as logged out.
        return PlayerPrefs.GetInt(_IsLoggedin, 0) == 999;
    }

    public static string GetUserID() {
        Debug.Log("Get userid");
        return PlayerPrefs.GetString(_UserID, string.Empty);
    }

    public static void SaveLogin(string data) {
        PlayerPrefs.SetInt(_IsLoggedin, 999);
        PlayerPrefs.SetString(_UserID, GameManager.Instance.pinfo.UserID);
    }

    public static void DeleteSavedLogin() {
        PlayerPrefs.SetInt(_IsLoggedin, 0);
        PlayerPrefs.DeleteKey(_LoginData);
        PlayerPrefs.DeleteKey(_UserID);
    }
}
