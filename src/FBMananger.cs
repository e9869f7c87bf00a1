/*
 * Wraps the Facebook SDK for the game. Awake makes this component the static instance and starts
 * FB.Init, passing its completion on through onInit. ConnectToFacebookButton logs in with the
 * three read permissions, then asks the Graph API for the profile, and each outcome ends in
 * ProfileDone, so onProfileReceived hears once per attempt whether the login, the profile request
 * or neither failed. GetFriendList turns the friends answer into a list of ids for
 * onFriendListReceived. Invites and shares only log their results.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The game's side of Facebook: initialises the SDK, signs in to fetch the profile for sign-up,
/// fetches the friend list for the lobby, and invites and shares.
/// </summary>
public class FBMananger : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the most recently woken instance, and other code reaches the SDK through
    /// it.
    /// </summary>
    public static FBMananger instance;

    public delegate void FriendListReceived(List<string> friendIDs);
    public FriendListReceived onFriendListReceived;

    public delegate void InitComplete();
    public InitComplete onInit;

    public delegate void ProfileReceived(bool success, string email, string name, string fbid, string location);
    public ProfileReceived onProfileReceived;

    /// <summary>
    /// The email permission feeds the profile request, and user_friends is what lets /me/friends
    /// return any friends.
    /// </summary>
    static readonly List<string> permissions = new List<string>() { "public_profile", "email", "user_friends" };

    void Awake()
    {
        instance = this;
        // onInit is read when the SDK reports ready, so a listener assigned after Awake but before
        // then is still called.
        FB.Init(() =>
        {
            if (onInit != null)
                onInit();
        });
    }

    /// <summary>
    /// Signs in and hands the profile to onProfileReceived; a failed sign-in hands on success false.
    /// </summary>
    public void ConnectToFacebookButton()
    {
        FB.LogInWithReadPermissions(permissions, (ILoginResult result) =>
        {
            // FB.IsLoggedIn is checked instead of the result, so a cancelled login and a failed
            // one are handled the same way.
            if (!FB.IsLoggedIn)
            {
                Debug.Log("Facebook login failed: " + result.Error);
                ProfileDone(false, null, null, null, null);
                return;
            }
            // The fields are named because Graph /me returns only id and name by default.
            FB.API("/me?fields=id,name,email,location", HttpMethod.GET, (IGraphResult profile) =>
            {
                if (profile.Error != null)
                {
                    ProfileDone(false, null, null, null, null);
                    return;
                }
                IDictionary<string, object> data = profile.ResultDictionary;
                string location = null;
                // The location comes as an object whose name field holds the place. When email or
                // location is missing, null is passed for it.
                if (data.ContainsKey("location"))
                    location = (string)((Dictionary<string, object>)data["location"])["name"];
                ProfileDone(true, data.ContainsKey("email") ? (string)data["email"] : null, (string)data["name"], (string)data["id"], location);
            });
        });
    }

    void ProfileDone(bool success, string email, string name, string fbid, string location)
    {
        if (onProfileReceived != null)
            onProfileReceived(success, email, name, fbid, location);
    }

    public void GetFriendList()
    {
        FB.API("/me/friends", HttpMethod.GET, (IGraphResult result) =>
        {
            // On an error, or with no listener set, nothing is called.
            if (result.Error != null || onFriendListReceived == null)
                return;
            List<string> ids = new List<string>();
            // The data list holds one dictionary per friend, and only each friend's id is kept.
            foreach (object friend in (List<object>)result.ResultDictionary["data"])
            {
                ids.Add((string)((Dictionary<string, object>)friend)["id"]);
            }
            onFriendListReceived(ids);
        });
    }

    public void CallFBLogout()
    {
        if (FB.IsLoggedIn)
            FB.LogOut();
    }

    public void InviteFriend()
    {
        // Logs the error when there is one, otherwise the raw response.
        FB.AppRequest(ConstData.AppShare, title: ConstData.AppShareSubject, callback: (IAppRequestResult result) => Debug.Log("Invite: " + (result.Error ?? result.RawResult)));
    }

    public void ShareEndGame()
    {
        ShareText("I just finished a game of Making Money™");
    }

    public void ShareText(string message)
    {
        FB.ShareLink(contentTitle: ConstData.AppShareSubject, contentDescription: message, callback: (IShareResult result) => Debug.Log("Share: " + (result.Error ?? result.RawResult)));
    }
}
