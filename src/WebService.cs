/*
 * Client for an HTTP JSON account API. Each public call builds a JSON body, POSTs it and reads the
 * reply in a BeginGetResponse callback on a worker thread. Callbacks never call listeners
 * directly: they pair an event number with a parsed WebServiceResult and queue both under one
 * lock. Update then pops those pairs on the main thread and invokes the delegate for each number.
 * The offline checks and cached leaderboards skip the request and queue a result at once, so
 * listeners get results by the same path either way. WebServiceResult turns reply text into
 * success, message and data, and LeaderBoardResponse adds the sort type used for routing.
 */
using System.Net;
using System.IO;
using UnityEngine;
public class WebService : MonoBehaviour
{
    /// <summary>
    /// Account endpoints are this prefix plus a path such as "login" or "sign-up". The score,
    /// leaderboard, mail and Facebook id endpoints use the full URLs below.
    /// </summary>
    public const string baseURL = "http://api-server.example/MakingMoney/api/web/api-user/";
    public const string _email = "email";
    public const string _password = "password";
    public const string _country = "country";
    public const string _success = "success";
    public const string _messege = "message";
    public const string _vcurrency = "vcurrency";
    public const string _data = "data";
    /// <summary>
    /// A canned successful reply, in the same shape that WebServiceResult parses.
    /// </summary>
    public const string dummy = "{\"success\":1,\"message\":\"Successfully Registered\",\"data\":{\"email\":\"dgfg\",\"country\":\"fdgdfg\"}}";
    /// <summary>
    /// Used as the reply text whenever the device is offline or a request fails, so it parses to
    /// success false with this message.
    /// </summary>
    public const string _noConnection = "{\"success\":0,\"message\":\"UNABLE TO CONNECT TO THE INTERNET...\"}";
    public const string scoreURL = "http://203.0.113.10/MakingMoney/api/web/api-user/score-update";
    public const string leaderboardURL = "http://203.0.113.10/MakingMoney/api/web/api-user/leaderboard";
    const string MailURL = "http://203.0.113.10/MakingMoney/api/web/api-user/send-email";
    public const string setFBIDURL = "http://203.0.113.10/MakingMoney/api/web/api-user/update-facebook-id";
    /// <summary>
    /// Each listener receives the result for one event number in Update: signup 1, login 2, forgot
    /// password 3, data update 4, score 5, and leaderboard 6, split by sort type 1 to 3. Mail
    /// results (7) go to OnMailSent instead.
    /// </summary>
    public delegate void ResponseReceived(WebServiceResult result);
    public ResponseReceived onLogin;
    public ResponseReceived onSignup;
    public ResponseReceived onForgotPasswordResponse;    
    public ResponseReceived onDataUpdated;
	public ResponseReceived onScoreUpdated;
    public ResponseReceived onLeaderbordResponse1;
    public ResponseReceived onLeaderbordResponse2;
    public ResponseReceived onLeaderbordResponse3;


    //Singleton
    static WebService _instance;

    //EventQueue
    public System.Collections.Generic.List<int> eventQueue;

    /// <summary>
    /// The last result built by any request path, written from callbacks as well as from the main
    /// thread. Listeners receive their own result through the queue instead.
    /// </summary>
    WebServiceResult webSR;
	// Each result beside its event, in order; the request threads and Update take them under the lock.
	System.Collections.Generic.List<WebServiceResult> results;

    /// <summary>
    /// Sort type of the last leaderboard served, whether it came from the cache or the network.
    /// </summary>
    public int sortType;
    /// <summary>
    /// Creates the component on its own persistent GameObject on first use. The queue and result
    /// lists are created only here, so the service must be reached through this property.
    /// </summary>
    public static WebService instance
    {

        get
        {
            if (_instance == null)
            {
                GameObject newOb = new GameObject("WebService");
                _instance = newOb.AddComponent<WebService>();
                _instance.eventQueue = new System.Collections.Generic.List<int>();
                _instance.results = new System.Collections.Generic.List<WebServiceResult>();
                DontDestroyOnLoad(newOb);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Shows the loading overlay, which Update hides when the login result is delivered. If the
    /// request throws before it is sent, the overlay is hidden here and a no-connection result is
    /// queued as event 2.
    /// </summary>
    public void Login(string email, string password)
    {
        LoadingOverlay.instance.Show();

        try
        {
            DoLoginRequest(email, password);
        }
        catch (System.Exception)
        {
            LoadingOverlay.instance.Hide();
            Enqueue(2, new WebServiceResult(_noConnection));
        }
    }
    
	/// <summary>
	/// Pops the event number and its result together under the lock, which keeps the two lists
	/// aligned, then dispatches on the main thread. A number with no listener drops its result.
	/// </summary>
	public void Update(){
		while (eventQueue.Count>0) {
			int ind;
			WebServiceResult wsResult;
			lock (eventQueue) {
				ind = eventQueue [0];
				eventQueue.RemoveAt (0);
				wsResult = results [0];
				results.RemoveAt (0);
			}
			switch (ind) {
			case 1:
				{
					if(onSignup!=null){
						onSignup (wsResult);
					}
				}
				break;
			case 2:
				{
					if(onLogin!=null){
                        // The overlay is hidden only when a login listener exists.
                        LoadingOverlay.instance.Hide();
						onLogin(wsResult);
					}
				}
				break;
            case 3:
                {
                    if (onForgotPasswordResponse != null)
                    {
                        onForgotPasswordResponse(wsResult);
                    }
                }
                break;
            case 4:
                {
                    if (onDataUpdated != null)
                    {
                        onDataUpdated(wsResult);
                    }
                }
                break;
			case 5:
				{
					if(onScoreUpdated!=null){
						onScoreUpdated(wsResult);
					}
				}
				break;
            case 6:
                {
                    // Sort types other than 1, 2 and 3 match no branch, and the result is dropped.
                    var leaderboardResult = wsResult as LeaderBoardResponse;
                    if(leaderboardResult.sortType==1){
                        if (onLeaderbordResponse1 != null)
                        {
                            onLeaderbordResponse1(wsResult);
                        }
                    }
                    else if(leaderboardResult.sortType==2){
                        if (onLeaderbordResponse2 != null)
                        {
                            onLeaderbordResponse2(wsResult);
                        }
                    }
                    else if(leaderboardResult.sortType==3){
                        if (onLeaderbordResponse3 != null)
                        {
                            onLeaderbordResponse3(wsResult);
                        }
                    }
                }
                break;

            case 7:
                {
                    if(OnMailSent!=null)
                    {
                        // The mail listener gets only the success flag, not the message.
                        OnMailSent(wsResult.success);
                    }
                }
                break;
			}
		}
	}

    // Queues a result for Update; the request threads and Update share the queue under its lock.
    void Enqueue(int ind, WebServiceResult result)
    {
        lock (eventQueue)
        {
            results.Add(result);
            eventQueue.Add(ind);
        }
    }

    // Reads the response and closes it; a request that failed on the way reads as no connection.
    static string ReadResponse(WebRequest req, System.IAsyncResult res, bool toEnd)
    {
        try
        {
            // With toEnd false only the first line of the body is returned. Disposing the reader
            // closes the response stream.
            using (StreamReader reader = new StreamReader(req.EndGetResponse(res).GetResponseStream()))
                return toEnd ? reader.ReadToEnd() : reader.ReadLine();
        }
        catch (System.Exception)
        {
            // An HTTP error status also ends up here, since EndGetResponse throws a WebException
            // for it.
            return _noConnection;
        }
    }

    /// <summary>
    /// Chooses the payload by whether the player has a Facebook id; SignUpWithFB adds a facebook_id
    /// key, since JsonUtility writes each public field under its own name. The body is written
    /// synchronously before the response is awaited, and the reply is queued as event 1.
    /// </summary>
    void DoSignupRequest(string email, string password, string country, string extras)
    {
        var isInternetConnection = GameManager.IsInternetConnection();
        if (!isInternetConnection)
        {
			webSR = new WebServiceResult(_noConnection);
			Enqueue(1, new WebServiceResult(_noConnection));
			return;
        }

        string json = string.Empty;
        if (string.IsNullOrEmpty(GameManager.Instance.pinfo.FBID))
        {
            Debug.Log("Signup without fb");
            var jsonS = new SignUp(email, password, country, extras);
            json = JsonUtility.ToJson(jsonS);
        }
        else
        {
            Debug.Log("Signup with fb");
            var jsonS = new SignUpWithFB(email, password, country, extras, GameManager.Instance.pinfo.FBID);
            json = JsonUtility.ToJson(jsonS);
        }
        WebRequest request = HttpWebRequest.Create(baseURL + "sign-up");
        // Set values for the request back
        request.Method = "POST";
        request.ContentType = "application/json";
        request.Timeout = 5000;
        // Write the post body content
        StreamWriter writer = new StreamWriter(request.GetRequestStream());
        writer.Write(json);
        writer.Flush();
        writer.Close();
		
	// Do the request to get the response
	var response = request.BeginGetResponse(res=>{
		if(res.IsCompleted)
        {
			var req =(WebRequest)(res.AsyncState);
            string responseText = ReadResponse(req, res, false);
			Enqueue(1, new WebServiceResult(responseText));
		}

	},request);
    }

    /// <summary>
    /// Posts email and password as {"email":...,"password":...} to login and queues the reply as
    /// event 2. The offline case queues the no-connection result under the same event.
    /// </summary>
    void DoLoginRequest(string email, string password)
    {
        var isInternetConnection = GameManager.IsInternetConnection();
        if (!isInternetConnection)
        {
			webSR = new WebServiceResult(_noConnection);
			Enqueue(2, new WebServiceResult(_noConnection));
			return;
        }
        var jsonS = new LoginStruct(email, password);
        var json = JsonUtility.ToJson(jsonS);
        WebRequest request = HttpWebRequest.Create(baseURL + "login");

        // Set values for the request back
        request.Method = "POST";
        request.ContentType = "application/json";
        // Write the post body content
        StreamWriter writer = new StreamWriter(request.GetRequestStream());
        writer.Write(JsonUtility.ToJson(jsonS));
        writer.Flush();
        writer.Close();
        var response = request.BeginGetResponse(res =>
        {
			if (res.IsCompleted)
            {
				var req =(WebRequest)(res.AsyncState);
                string responseText = ReadResponse(req, res, false);
				webSR = new WebServiceResult(responseText);
				Enqueue(2, new WebServiceResult(responseText));
			}
		},request);
    }

    public void Signup(string email, string password, string country,string extras)
    {
        DoSignupRequest(email, password, country,extras);
    }

    /// <summary>
    /// Builds the body by hand. Serialize quotes and escapes the email, so a"b is written as
    /// "a\"b". The reply is reported as event 3.
    /// </summary>
    public void ForgotPassword(string email)
    {
        var isInternetConnection = GameManager.IsInternetConnection();
        if (!isInternetConnection)
        {
			webSR = new WebServiceResult(_noConnection);
			Enqueue(3, new WebServiceResult(_noConnection));
			return;
        }
        // Create the web request
        WebRequest request = HttpWebRequest.Create(baseURL+"forgot-password");
        // Set values for the request back
        request.Method = "POST";
        request.ContentType = "application/json";
        // Write the post body content
        StreamWriter writer = new StreamWriter(request.GetRequestStream());
        writer.Write("{\"email\":" + MiniJSON.Json.Serialize(email) + "}");
        writer.Flush();
        writer.Close();
        // Do the request to get the response
        var response = request.BeginGetResponse(res =>
        {
			if (res.IsCompleted)
            {
				var req =(WebRequest)(res.AsyncState);
                string responseText = ReadResponse(req, res, false);
				webSR = new WebServiceResult(responseText);
				Enqueue(3, new WebServiceResult(responseText));
			}
		},request);
    }

    /// <summary>
    /// Sends the email with an opaque data string to update-data and reports the reply as event 4.
    /// </summary>
    public void UpdateData(string email, string data)
    {
        var isInternetConnection = GameManager.IsInternetConnection();
        if (!isInternetConnection)
        {
			webSR = new WebServiceResult(_noConnection);
			Enqueue(4, new WebServiceResult(_noConnection));
			return;
        }
        var jsonS = new UpdateStruct(email, data);
        var json = JsonUtility.ToJson(jsonS);
        WebRequest request = HttpWebRequest.Create(baseURL + "update-data");

        // Set values for the request back
        request.Method = "POST";
        request.ContentType = "application/json";
        Debug.Log(JsonUtility.ToJson(jsonS));
        // Write the post body content
        StreamWriter writer = new StreamWriter(request.GetRequestStream());
        writer.Write(JsonUtility.ToJson(jsonS));
        writer.Flush();
        writer.Close();
        var response = request.BeginGetResponse(res =>
        {
			if (res.IsCompleted)
            {
				var req =(WebRequest)(res.AsyncState);
                string responseText = ReadResponse(req, res, false);
				webSR = new WebServiceResult(responseText);
				Enqueue(4, new WebServiceResult(responseText));
			}
		},request);
    }

    /// <summary>
    /// Posts a ScoreUpdate whose field names (skill, reserved, country, user_id, lastbest,
    /// avatar_id) become the JSON keys, and reports the reply as event 5.
    /// </summary>
    public void UpdateScore(int userid,int skill,double reserve,int countryCode, string username,int avatar,double lastBest=0)
    {
        var isInternetConnection = GameManager.IsInternetConnection();
        if (!isInternetConnection)
        {
			webSR = new WebServiceResult(_noConnection);
			Enqueue(5, new WebServiceResult(_noConnection));
			return;
        }
        var dataS = new ScoreUpdate(skill, reserve, countryCode, userid,lastBest,avatar);
        var json = JsonUtility.ToJson(dataS);
        var request = HttpWebRequest.Create(scoreURL);
        // Set values for the request back
        request.Method = "POST";
        request.ContentType = "application/json";
        Debug.Log(JsonUtility.ToJson(dataS));
        // Write the post body content
        var writer = new StreamWriter(request.GetRequestStream());
        writer.Write(JsonUtility.ToJson(dataS));
        writer.Flush();
        writer.Close();
        var response = request.BeginGetResponse(res =>
        {
			if (res.IsCompleted)
            {
				var req =(WebRequest)(res.AsyncState);
                string responseText = ReadResponse(req, res, false);
                Debug.Log(responseText);
				webSR = new WebServiceResult(responseText);
				Enqueue(5, new WebServiceResult(responseText));
			}
		},request);
    }

    /// <summary>
    /// Serves leaderboard sortingType from the cache when LeaderBoardManager returns cached text,
    /// queuing it at once without a request. Otherwise it posts the sort type and caches a
    /// successful reply. Every path tags the result with sortingType so that Update can pick
    /// listener 1, 2 or 3.
    /// </summary>
    public void GetLeaderboard(int sortingType)
    {
        var isInternetConnection = GameManager.IsInternetConnection();
        if (!isInternetConnection)
        {
            webSR = new WebServiceResult(_noConnection);
            Enqueue(6, new LeaderBoardResponse(_noConnection) { sortType = sortingType });
            return;
        }

        string cachedData = LeaderBoardManager.LoadCachedLeaderboard(sortingType);
        if (cachedData != null)
        {
            webSR = new LeaderBoardResponse(cachedData);
            var lResult = webSR as LeaderBoardResponse;
            lResult.sortType = sortingType;
            sortType = sortingType;
            Enqueue(6, lResult);
            return;
        }

        // Doubled braces are literal in string.Format, so sortingType 2 gives {"sort_type":2}.
        var json = string.Format("{{\"sort_type\":{0}}}", sortingType);
        var request = HttpWebRequest.Create(leaderboardURL);
        // Set values for the request back
        request.Method = "POST";
        request.ContentType = "application/json";
        Debug.Log(json);
        // Write the post body content
        var writer = new StreamWriter(request.GetRequestStream());
        writer.Write(json);
        writer.Flush();
        writer.Close();
        var response = request.BeginGetResponse(res =>
        {
            if (res.IsCompleted)
            {
                var req = (WebRequest)(res.AsyncState);
                string responseText = ReadResponse(req, res, true);
                Debug.Log(responseText);
                webSR = new LeaderBoardResponse(responseText);

                var lResult = webSR as LeaderBoardResponse;
                lResult.sortType = sortingType;
                Enqueue(6, lResult);
                sortType = sortingType;
                // Only a successful reply refreshes the cache entry and its timestamp, replacing
                // the existing entry or adding a new one. A failure leaves any older cached text
                // in place.
                if (webSR.success)
                {
                    LeaderBoardManager.lastUpdateTime[sortingType] = System.DateTime.Now;
                    if (LeaderBoardManager.cachedLists.ContainsKey(sortingType))
                    {
                        LeaderBoardManager.cachedLists[sortingType] = responseText;
                    }
                    else
                    {
                        LeaderBoardManager.cachedLists.Add(sortingType, responseText);
                    }
                }
            }
        }, request);
    }

    /// <summary>
    /// These structs are serialized by JsonUtility, which writes public fields, so their field
    /// names are the keys the server receives.
    /// </summary>
    public struct SignUp
    {
        public string email;
        public string password;
        public string country;
        public string data;

        public SignUp(string em, string pass, string count, string dat)
        {
            email = em;
            password = pass;
            country = count;
            data = dat;
        }
    }

    public struct SignUpWithFB
    {
        public string email;
        public string password;
        public string country;
        public string data;
        public string facebook_id;

        public SignUpWithFB(string em, string pass, string count, string dat,string fbID)
        {
            email = em;
            password = pass;
            country = count;
            data = dat;
            facebook_id = fbID;
        }
    }

    public struct LoginStruct
    {
        public string email;
        public string password;

        public LoginStruct(string em, string pass)
        {
            email = em;
            password = pass;
        }
    }

    public struct UpdateStruct
    {
        public string email;
        public string data;

        public UpdateStruct(string em, string d)
        {
            email = em;
            data = d;
        }
    }

    public struct ScoreUpdate
    {
        public int skill;
        public double reserved;
        public int country;
        public int user_id;
        public double lastbest;
        public int avatar_id;

        public ScoreUpdate(int skill, double reserved, int country,int userid,double lastBest,int avatar)
        {
            this.skill = skill;
            this.reserved = reserved;
            this.country = country;
            this.user_id = userid;
            this.lastbest = lastBest;
            this.avatar_id = avatar;
        }
    }

    public struct sendMail
    {
        public int advertisement_id;
        public string email;

        public sendMail(int adID,string email)
        {
            this.advertisement_id = adID;
            this.email = email;
        }
    }

    public struct SetFBID
    {
        public int id;
        public string facebook_id;

        public SetFBID(int id,string fbid)
        {
            this.id = id;
            this.facebook_id = fbid;
        }
    }

    public delegate void onMailSent(bool success);
    /// <summary>
    /// Posts the advertisement id and email to the mail endpoint and reports only success, through
    /// event 7. The id is written as a quoted string: adID 7 with x@y gives
    /// {"advertisement_id":"7","email":"x@y"}.
    /// </summary>
    public void SendEmail(int adID,string email)
    {
        var isInternetConnection = GameManager.IsInternetConnection();
        if (!isInternetConnection)
        {
            webSR = new WebServiceResult(_noConnection);
            Enqueue(7, new WebServiceResult(_noConnection));
            return;
        }

        string json = string.Format("{{\"advertisement_id\":\"{0}\",\"email\":{1}}}", adID,MiniJSON.Json.Serialize(email));

        var request = HttpWebRequest.Create(MailURL);
        // Set values for the request back
        request.Method = "POST";
        request.ContentType = "application/json";
        Debug.Log(json);
        // Write the post body content
        var writer = new StreamWriter(request.GetRequestStream());
        writer.Write(json);
        writer.Flush();
        writer.Close();
        var response = request.BeginGetResponse(res =>
        {
            var req = (WebRequest)(res.AsyncState);
            
            string responseText = ReadResponse(req, res, true);
            Debug.Log("mail response: " + responseText);

            webSR = new WebServiceResult(responseText);
            Enqueue(7, new WebServiceResult(responseText));
        }, request);
    }

    public onMailSent OnMailSent;

    /// <summary>
    /// Queues nothing; offline and failed results are only logged. On success it republishes the
    /// player's profile to StatusServer, whose payload carries the Facebook id when the player info
    /// has one.
    /// </summary>
    public void UpdateFBID(int userID,string fbid)
    {
        var isInternetConnection = GameManager.IsInternetConnection();
        if (!isInternetConnection)
        {
            webSR = new WebServiceResult(_noConnection);
            Debug.Log("Error updating fbid: " + webSR.message);
            return;
        }

        var json = JsonUtility.ToJson(new SetFBID(userID,fbid));
        var request = HttpWebRequest.Create(setFBIDURL);
        // Set values for the request back
        request.Method = "POST";
        request.ContentType = "application/json";
        // Write the post body content
        var writer = new StreamWriter(request.GetRequestStream());
        writer.Write(json);
        writer.Flush();
        writer.Close();
        request.BeginGetResponse(res =>
        {
            if (res.IsCompleted)
            {
                var req = (WebRequest)(res.AsyncState);
                string responseText = ReadResponse(req, res, true);
                Debug.Log(responseText);
                webSR = new WebServiceResult(responseText);
                if (webSR.success)
                {
                    Debug.Log("FBID updated: " + webSR.message);
                    var usr = GameManager.Instance.pinfo;
                    StatusServer.instance.SetPlayerData(usr.UserID, usr.Username, (int)usr.skilllevel, usr.BestScore, usr.AvtarId, (int)usr.status);
                }
                else
                {
                    Debug.Log("Error updating fbid: " + webSR.message);
                }
            }
        }, request);
    }

}

/// <summary>
/// Parsed view of a reply. Success, message and data are read from the top-level object, and a
/// missing key leaves false or null.
/// </summary>
public class WebServiceResult
{
    public bool success;
    public string jsonResponse;
    public string message;
    public object data;
    public WebServiceResult(string json)
    {
        Debug.Log(json);
        // Unwraps JSON embedded as a string: \" becomes a plain quote and the quotes around braces
        // are dropped. For example, {"data":"{\"a\":1}"} becomes {"data":{"a":1}}.
        jsonResponse = json.Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}").Replace("\"{", "{").Replace("}\"", "}");
        Debug.Log(jsonResponse);
        var jsonData = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(jsonResponse);
        if (jsonData.ContainsKey("success"))
        {
            // A numeric 1 or the string "1" counts as success; any other value, true included,
            // reads as false.
            success = jsonData["success"].ToString().Equals("1");
        }
        if (jsonData.ContainsKey("message"))
        {
            message = (string)jsonData["message"];
        }
        if (jsonData.ContainsKey("data"))
        {
            data = jsonData["data"];
        }
    }
    /// <summary>
    /// Leaves every field at its default.
    /// </summary>
    public WebServiceResult()
    {}
}

[System.Serializable]
public class LeaderBoardResponse : WebServiceResult
{
    /// <summary>
    /// Set by GetLeaderboard after construction and before the result is queued, because Update
    /// routes on this value.
    /// </summary>
    public int sortType;
    public LeaderBoardResponse(string j) : base(j)
    {
    }
}
