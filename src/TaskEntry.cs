/*
 * Logs in to a web-based timesheet service and then submits one timesheet entry, both as
 * hand-built HTTP POSTs that copy browser headers. Start runs as a Unity coroutine that calls
 * Login, waits, then calls DoTaskEntry. The two requests share the phpsession and csrf fields:
 * each sends them as cookies and each overwrites them from same-named cookies in its response, so
 * the entry is posted with whatever session Login left behind. Both methods catch every exception
 * and only log it, so a failed login does not stop the entry request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

public class TaskEntry : MonoBehaviour 
{
    /// <summary>
    /// Unity serializes these public fields and shows them in the Inspector; Start passes emailx
    /// and passwordx to Login, and DoTaskEntry sends them as cookies.
    /// </summary>
    public string emailx;
    public string passwordx;

    public string taskDetails;

    private const string _PHPSESSID = "PHPSESSID";
    private const string __csrf = "_csrf";
    /// <summary>
    /// The session id and CSRF token start with any Inspector value and are replaced by response
    /// cookies of the same name after each request.
    /// </summary>
    public string phpsession;
    public string csrf;

    /// <summary>
    /// These are substituted into the form template as decimal text; for example, hours 7 and
    /// minutes 30 become "7" and "30".
    /// </summary>
    public int taskID;
    public int hours;
    public int minutes;

	/// <summary>
	/// Yielding 0 waits one frame. Login blocks on GetResponse, so the three-second wait, measured
	/// in scaled game time, begins only after Login has already returned.
	/// </summary>
	IEnumerator Start ()
    {
        yield return 0;
        Login(emailx, passwordx);

        yield return new WaitForSeconds(3.0f);
        DoTaskEntry();
    }

    public void Login(string email, string password)
    {
        try
        {

            HttpWebRequest myReq = WebRequest.Create("http://pms.company.example/login") as HttpWebRequest;

            if (!WebHeaderCollection.IsRestricted("Connection"))
            {
                myReq.Connection = "keep-alive";
            }

            myReq.Referer = "http://pms.company.example/login";

            myReq.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            if (!WebHeaderCollection.IsRestricted("Accept-Language"))
            {
                myReq.Headers.Add(HttpRequestHeader.AcceptLanguage, "en-US,en;q=0.5");
            }

            myReq.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            myReq.UserAgent = "Mozilla/5.0 (Windows NT 10.0; WOW64; rv:46.0) Gecko/20100101 Firefox/46.0";

            myReq.Method = "POST";


            Debug.Log("Writing...");


            // A fresh container per request holds only the four cookies added below, and it lets
            // resp.Cookies be filled from the response.
            myReq.CookieContainer = new CookieContainer();

            CookieCollection cookies = new CookieCollection();
            cookies.Add(new Cookie("site_title_front_email", email));
            cookies.Add(new Cookie("site_title_front_password", password));

            cookies.Add(new Cookie(_PHPSESSID, phpsession));
            cookies.Add(new Cookie(__csrf, csrf));
            myReq.CookieContainer.Add(new Uri("http://pms.company.example"), cookies);

            myReq.ContentType = "application/x-www-form-urlencoded";
            // The field names are already percent-encoded, so LoginForm%5Bemail%5D is
            // LoginForm[email]; only the values are encoded at runtime.
            string postData = "_csrf=" + WebUtility.UrlEncode(csrf) + "&"+
                "LoginForm%5Bemail%5D=" + WebUtility.UrlEncode(email) + "&"+
                "LoginForm%5Bpassword%5D=" + WebUtility.UrlEncode(password) + "&"+
                "login-button=";



            UTF8Encoding encoding = new UTF8Encoding();
            byte[] data = encoding.GetBytes(postData);

            Debug.Log("sent");
            // The length is the UTF-8 byte count, not the character count, and it must be set
            // before GetRequestStream, because changing it after the request has started throws.
            myReq.ContentLength = data.LongLength;
            Stream newStream = myReq.GetRequestStream();
            newStream.Write(data, 0, data.Length);
            newStream.Flush();
            newStream.Close();

            HttpWebResponse resp = (myReq.GetResponse() as HttpWebResponse);

            Debug.Log("resp.StatusCode : " + resp.StatusCode);

            StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8);

            Debug.Log(sr.ReadToEnd());

            // Only PHPSESSID and _csrf are kept, and if a name appears twice the later cookie
            // wins; other cookies are only logged.
            for (int i = 0; i < resp.Cookies.Count; i++)
            {
                Debug.Log(resp.Cookies[i].Name);
                if (resp.Cookies[i].Name.Equals(_PHPSESSID))
                {
                    phpsession = resp.Cookies[i].Value;
                }
                else if (resp.Cookies[i].Name.Equals(__csrf))
                {
                    csrf = resp.Cookies[i].Value;
                }
            }
            resp.Close();

        }
        catch (Exception ex)
        {
            // Any failure, including an error status that makes GetResponse throw, is only logged;
            // phpsession and csrf then keep their earlier values.
            Debug.Log(ex.Message);
            Debug.Log(ex.StackTrace);
        }
    }

    public void DoTaskEntry()
    {

        try
        {

            HttpWebRequest myReq = WebRequest.Create("http://pms.company.example/timesheet/add") as HttpWebRequest;

            if (!WebHeaderCollection.IsRestricted("Connection"))
            {
                myReq.Connection = "keep-alive";
            }

            myReq.Referer = "http://pms.company.example";

            myReq.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            if (!WebHeaderCollection.IsRestricted("Accept-Language"))
            {
                myReq.Headers.Add(HttpRequestHeader.AcceptLanguage, "en-US,en;q=0.5");
            }

            myReq.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            myReq.UserAgent = "Mozilla/5.0 (Windows NT 10.0; WOW64; rv:46.0) Gecko/20100101 Firefox/46.0";

            myReq.Method = "POST";


            Debug.Log("Writing...");




            myReq.CookieContainer = new CookieContainer();

            CookieCollection cookies = new CookieCollection();
            cookies.Add(new Cookie("site_title_front_email", emailx));
            cookies.Add(new Cookie("site_title_front_password", passwordx));

            cookies.Add(new Cookie(_PHPSESSID, phpsession));
            cookies.Add(new Cookie(__csrf, csrf));
            myReq.CookieContainer.Add(new Uri("http://pms.company.example"), cookies);


            // The boundary is fixed here, so RequestForm.txt must separate its parts with this
            // same boundary for the server to parse them.
            myReq.ContentType = "multipart/form-data; boundary=---------------------------117031909129880";

            // The template is read from a path relative to the process working directory. Each
            // $$name$$ marker is replaced at every occurrence, and a null value such as an unset
            // taskDetails removes the marker.
            StringBuilder sb = new StringBuilder(File.ReadAllText("RequestForm.txt"));
            sb.Replace("$$csrf$$", csrf);
            sb.Replace("$$taskID$$", taskID.ToString());
            sb.Replace("$$taskDetail$$", taskDetails);



            // This is the local date of the machine running the game, in year-month-day order with
            // zero-padded month and day.
            string date = DateTime.Now.ToString("yyyy-MM-dd");
            sb.Replace("$$date$$", date);

            sb.Replace("$$hours$$", hours.ToString());
            sb.Replace("$$minutes$$", minutes.ToString());

            string postData = sb.ToString();

            Debug.Log(postData);

        

            UTF8Encoding encoding = new UTF8Encoding();
            byte[] data = encoding.GetBytes(postData);

            Debug.Log("sent");

            myReq.ContentLength = data.LongLength;
            Stream newStream = myReq.GetRequestStream();
            newStream.Write(data, 0, data.Length);
            newStream.Flush();
            newStream.Close();
            

            HttpWebResponse resp = (myReq.GetResponse() as HttpWebResponse);

            Debug.Log("resp.StatusCode : " + resp.StatusCode);

            StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8);


            Debug.Log("data:\n" + sr.ReadToEnd());

            // Cookies from this response also replace phpsession and csrf, which matters only if
            // either method is called again.
            for (int i = 0; i < resp.Cookies.Count; i++)
            {
                Debug.Log(resp.Cookies[i].Name);
                if (resp.Cookies[i].Name.Equals(_PHPSESSID))
                {
                    phpsession = resp.Cookies[i].Value;
                }
                else if (resp.Cookies[i].Name.Equals(__csrf))
                {
                    csrf = resp.Cookies[i].Value;
                }
            }
            resp.Close();

        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            Debug.Log(ex.StackTrace);
        }
    }

}
