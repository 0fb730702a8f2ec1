// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): init, a stand-in sign-in,
// a tiny in-memory Graph API, app requests, and app events. No network. Written from
// src/FBAppEventHandler.cs, src/RewardButton.cs, src/GameSave.cs and the LeaderBoard callers.
//
// - FB.Init answers on the next frame (IsInitialized becomes true then) and restores the access
//   token saved by an earlier login, as the SDK does: the token is kept in the file
//   "facebook_token" in Application.persistentDataPath until LogOut.
// - LogInWithReadPermissions / LogInWithPublishPermissions sign in the stand-in user
//   (id "local-player", name "Local Player"), granting the permissions asked (added to those
//   already granted). They fail with an error when FB.Init has not been called or the network is
//   not reachable (Application.internetReachability).
// - FB.API answers from an in-memory model of that user, who has no friends:
//     me                  -> {"id","name"}
//     me/picture          -> a blank Texture2D in IGraphResult.Texture
//     me/friends          -> {"data":[],"summary":{"total_count":0}}
//     me/permissions      -> {"data":[{"permission":...,"status":"granted"},...]}
//     me/scores   GET     -> {"data":[{"score":N,"user":{"id","name"}}]} (empty before a POST)
//     me/scores   POST    -> stores formData["score"], {"success":true}; DELETE removes it
//     <app>/scores GET    -> the same list as me/scores (no friends)
//   (a "?query" is ignored). Other paths, or any call while logged out, answer an error.
// - FB.AppRequest: the user has no friends to pick, so the dialog comes back cancelled.
// - ActivateApp, LogAppEvent and LogPurchase are recorded as text lines in FB.LoggedEvents and
//   logged, e.g. "fb_mobile_activate_app", "fb_mobile_level_achieved valueToSum=1 {fb_level=3}",
//   "purchase 0.99 USD {fb_content_id=package01, ...}".
// Answers come on the next frame, as the SDK's do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public static class AppEventName
    {
        public const string AchievedLevel = "fb_mobile_level_achieved";
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
        public const string SpentCredits = "fb_mobile_spent_credits";
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
    }

    public static class AppEventParameterName
    {
        public const string ContentID = "fb_content_id";
        public const string ContentType = "fb_content_type";
        public const string Currency = "fb_currency";
        public const string Description = "fb_description";
        public const string Level = "fb_level";
        public const string Success = "fb_success";
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        internal AccessToken(string userId, List<string> permissions)
        {
            UserId = userId;
            Permissions = permissions;
            TokenString = "local-token-" + userId;
            ExpirationTime = DateTime.Now.AddDays(60);
        }

        public string UserId { get; private set; }
        public string TokenString { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        IList<object> ResultList { get; }
        Texture2D Texture { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    internal class StandInResult : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public IList<object> ResultList { get; set; }
        public Texture2D Texture { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }

        public static StandInResult Of(Dictionary<string, object> data)
        {
            StandInResult result = new StandInResult();
            result.ResultDictionary = data;
            result.RawResult = JsonSerializer.Serialize(data);
            return result;
        }

        /// <summary>An error as the Graph API gives it: {"error":{"message","type","code"}}.</summary>
        public static StandInResult Failed(string message)
        {
            Dictionary<string, object> error = new Dictionary<string, object>();
            error["message"] = message;
            error["type"] = "OAuthException";
            error["code"] = 2500;
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["error"] = error;
            StandInResult result = Of(data);
            result.Error = message;
            return result;
        }

        public override string ToString()
        {
            return RawResult;
        }
    }

    public static class FB
    {
        public const string UserId = "local-player";
        public const string UserName = "Local Player";

        /// <summary>App events and purchases logged, oldest first (see the top of this file).</summary>
        public static readonly List<string> LoggedEvents = new List<string>();

        private static bool initialized = false;
        private static long? score;

        public static bool IsInitialized { get { return initialized; } }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        private static string TokenFile
        {
            get { return Path.Combine(Application.persistentDataPath, "facebook_token"); }
        }

        private static void Log(string message)
        {
            Debug.Log("[Facebook stand-in] " + message);
        }

        private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            SdkCallbackQueue.Post(() =>
            {
                if (callback != null)
                    callback(result);
            });
        }

        #region Init and login
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            SdkCallbackQueue.Post(() =>
            {
                if (!initialized)
                {
                    initialized = true;
                    if (File.Exists(TokenFile))
                        AccessToken.CurrentAccessToken = new AccessToken(UserId, new List<string>(File.ReadAllLines(TokenFile)));
                    Log("initialized" + (IsLoggedIn ? ", logged in as " + UserId : ""));
                }
                if (onInitComplete != null)
                    onInitComplete();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            StandInResult result;
            if (!initialized)
            {
                result = StandInResult.Failed("FB.Init() has not been called");
            }
            else if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                result = StandInResult.Failed("The network is not reachable");
            }
            else
            {
                List<string> granted = new List<string>();
                if (AccessToken.CurrentAccessToken != null)
                    granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
                if (permissions != null)
                {
                    foreach (string p in permissions)
                    {
                        if (!granted.Contains(p))
                            granted.Add(p);
                    }
                }
                AccessToken token = new AccessToken(UserId, granted);
                AccessToken.CurrentAccessToken = token;
                try
                {
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllLines(TokenFile, granted.ToArray());
                }
                catch (Exception e)
                {
                    Debug.LogWarning("[Facebook stand-in] could not keep the token: " + e.Message);
                }
                Dictionary<string, object> data = new Dictionary<string, object>();
                data["user_id"] = UserId;
                data["access_token"] = token.TokenString;
                data["granted_permissions"] = string.Join(",", granted.ToArray());
                result = StandInResult.Of(data);
                result.AccessToken = token;
                Log("logged in as " + UserId + " (" + string.Join(",", granted.ToArray()) + ")");
            }
            Answer<ILoginResult>(callback, result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            if (File.Exists(TokenFile))
                File.Delete(TokenFile);
            Log("logged out");
        }
        #endregion

        #region Graph API
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Answer<IGraphResult>(callback, Graph(query, method, formData));
        }

        private static Dictionary<string, object> Me()
        {
            Dictionary<string, object> me = new Dictionary<string, object>();
            me["id"] = UserId;
            me["name"] = UserName;
            return me;
        }

        private static StandInResult Graph(string query, HttpMethod method, IDictionary<string, string> formData)
        {
            string path = query ?? "";
            int q = path.IndexOf('?');
            if (q >= 0)
                path = path.Substring(0, q);
            path = path.Trim('/');
            string[] parts = path.Split('/');

            if (!IsLoggedIn)
                return StandInResult.Failed("An active access token must be used to query information about the current user.");

            Dictionary<string, object> data = new Dictionary<string, object>();
            if (path == "me" && method == HttpMethod.GET)
                return StandInResult.Of(Me());
            if (path == "me/picture" && method == HttpMethod.GET)
            {
                StandInResult picture = StandInResult.Of(data);
                picture.Texture = new Texture2D(128, 128);
                return picture;
            }
            if (path == "me/friends" && method == HttpMethod.GET)
            {
                Dictionary<string, object> summary = new Dictionary<string, object>();
                summary["total_count"] = 0;
                data["data"] = new List<object>();
                data["summary"] = summary;
                return StandInResult.Of(data);
            }
            if (path == "me/permissions" && method == HttpMethod.GET)
            {
                List<object> list = new List<object>();
                foreach (string p in AccessToken.CurrentAccessToken.Permissions)
                {
                    Dictionary<string, object> entry = new Dictionary<string, object>();
                    entry["permission"] = p;
                    entry["status"] = "granted";
                    list.Add(entry);
                }
                data["data"] = list;
                StandInResult permissions = StandInResult.Of(data);
                permissions.ResultList = list;
                return permissions;
            }
            if (parts.Length == 2 && parts[1] == "scores")
            {
                if (method == HttpMethod.GET)
                {
                    List<object> list = new List<object>();
                    if (score.HasValue)
                    {
                        Dictionary<string, object> entry = new Dictionary<string, object>();
                        entry["score"] = score.Value;
                        entry["user"] = Me();
                        list.Add(entry);
                    }
                    data["data"] = list;
                    StandInResult scores = StandInResult.Of(data);
                    scores.ResultList = list;
                    return scores;
                }
                if (parts[0] == "me" && method == HttpMethod.POST)
                {
                    long value;
                    string text;
                    if (formData == null || !formData.TryGetValue("score", out text) || !long.TryParse(text, out value))
                        return StandInResult.Failed("(#100) The parameter score is required");
                    score = value;
                    Log("score " + value + " published");
                    data["success"] = true;
                    return StandInResult.Of(data);
                }
                if (parts[0] == "me" && method == HttpMethod.DELETE)
                {
                    score = null;
                    data["success"] = true;
                    return StandInResult.Of(data);
                }
            }
            return StandInResult.Failed("Unknown path components: /" + path + " (" + method + ")");
        }
        #endregion

        #region Requests
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["cancelled"] = true;
            StandInResult result = StandInResult.Of(answer);
            result.Cancelled = true;
            result.To = new List<string>();
            Log("app request \"" + message + "\": no friends to send it to, dialog closed");
            Answer<IAppRequestResult>(callback, result);
        }
        #endregion

        #region App events
        private static string Describe(Dictionary<string, object> parameters)
        {
            if (parameters == null || parameters.Count == 0)
                return "";
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> pair in parameters)
                pairs.Add(pair.Key + "=" + pair.Value);
            return " {" + string.Join(", ", pairs.ToArray()) + "}";
        }

        private static void Record(string line)
        {
            LoggedEvents.Add(line);
            Log("app event: " + line);
        }

        public static void ActivateApp()
        {
            Record("fb_mobile_activate_app");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Record(logEvent + (valueToSum.HasValue ? " valueToSum=" + valueToSum.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : "") + Describe(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Record("purchase " + logPurchase.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + (currency ?? "USD") + Describe(parameters));
        }
        #endregion
    }
}
