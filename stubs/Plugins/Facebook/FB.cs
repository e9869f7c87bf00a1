// Stand-in for the Facebook SDK (Facebook.Unity): a sign-in service that is never logged in.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    public interface IAppRequestResult : IResult { }

    public interface IShareResult : IResult { }

    public interface IPayResult : IResult { }

    /// <summary>
    /// Only GET here; the SDK's HttpMethod also has POST and DELETE.
    /// </summary>
    public enum HttpMethod { GET }

    // Every call that needs a user answers with this error; nothing reaches Facebook.
    public static class FB
    {
        const string NotLoggedIn = "The user is not logged in to Facebook.";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Answer(callback, NotLoggedIn);
        }

        /// <summary>
        /// Empty here, since no one is ever signed in; the SDK's LogOut ends the session.
        /// </summary>
        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            Answer(callback, NotLoggedIn);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Answer(callback, NotLoggedIn);
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "",
            Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Answer(callback, NotLoggedIn);
        }

        public static class Canvas
        {
            // Nothing is ever paid: the answer is an error and no payment data.
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                Answer(callback, NotLoggedIn + " No payment was made.");
            }
        }

        static void Answer<T>(FacebookDelegate<T> callback, string error) where T : IResult
        {
            if (callback != null)
                callback((T)(IResult)new ErrorResult(error));
        }

        class ErrorResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IPayResult
        {
            public ErrorResult(string error)
            {
                Error = error;
                ResultDictionary = new Dictionary<string, object> { { "error", error } };
                RawResult = MiniJSON.Json.Serialize(ResultDictionary);
            }

            public string Error { get; private set; }
            /// <summary>
            /// Always false here, since no dialog is ever shown to cancel; the SDK sets it when the
            /// user backs out of a dialog.
            /// </summary>
            public bool Cancelled { get { return false; } }
            public string RawResult { get; private set; }
            public IDictionary<string, object> ResultDictionary { get; private set; }
        }
    }
}
