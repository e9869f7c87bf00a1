// Stand-in for the company timesheet site (pms.company.example) that TaskEntry uses: /login hands out the PHPSESSID and _csrf cookies, /timesheet/add records the entry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Servers
{
    public class TimesheetLogin
    {
        public string Email, Session, Csrf;
    }

    public class TimesheetEntry
    {
        public Dictionary<string, string> Fields, Cookies;
    }

    public partial class WebApi
    {
        readonly List<TimesheetLogin> siteLogins = new List<TimesheetLogin>();
        readonly List<TimesheetEntry> timesheet = new List<TimesheetEntry>();

        public TimesheetLogin[] TimesheetLogins { get { lock (gate) return siteLogins.ToArray(); } }
        public TimesheetEntry[] TimesheetEntries { get { lock (gate) return timesheet.ToArray(); } }

        Answer SiteLogin(HttpMessage req)
        {
            Dictionary<string, string> form = req.Form();
            string email;
            form.TryGetValue("LoginForm[email]", out email);
            TimesheetLogin l = new TimesheetLogin { Email = email, Session = Token(26), Csrf = Token(32) };
            lock (gate)
                siteLogins.Add(l);
            List<string> cookies = new List<string> { "PHPSESSID=" + l.Session + "; path=/; HttpOnly", "_csrf=" + l.Csrf + "; path=/; HttpOnly" };
            string page = email == null ? "<html><body>Login</body></html>" : "<html><body>Logged in as " + System.Net.WebUtility.HtmlEncode(email) + "</body></html>";
            return Text(200, "text/html; charset=UTF-8", page, cookies);
        }

        // The entry is taken when its PHPSESSID and _csrf cookies are the ones a login handed out and the form holds that _csrf.
        Answer SiteTimesheetAdd(HttpMessage req)
        {
            Dictionary<string, string> form = req.Form();
            string sid, csrf;
            req.Cookies.TryGetValue("PHPSESSID", out sid);
            req.Cookies.TryGetValue("_csrf", out csrf);
            lock (gate)
            {
                TimesheetLogin l = siteLogins.LastOrDefault(x => x.Session == sid && x.Csrf == csrf && form.Values.Contains(x.Csrf));
                if (l == null)
                    return Text(400, "text/html; charset=UTF-8", "<html><body>Bad Request (#400): Unable to verify your data submission.</body></html>");
                timesheet.Add(new TimesheetEntry { Fields = form, Cookies = req.Cookies });
                return Text(200, "text/html; charset=UTF-8", "<html><body>Timesheet entry saved (" + timesheet.Count + ")</body></html>");
            }
        }

        static string Token(int length)
        {
            const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
            char[] c = new char[length];
            for (int i = 0; i < length; i++)
                c[i] = chars[Random.Shared.Next(chars.Length)];
            return new string(c);
        }
    }
}
