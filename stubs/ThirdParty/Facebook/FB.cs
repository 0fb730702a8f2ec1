// Stand-in for the Facebook SDK for Unity, no network. Init answers next frame and restores the token of an
// earlier login (file "facebook_token" in persistentDataPath). Login signs in the stand-in user "local-player"
// with the permissions asked (fails before Init or with the network unreachable). API answers from an in-memory
// model of that user, who has no friends: POST me/scores stores formData["score"]; GET <any>/scores lists the
// user's score (if posted); <id>/picture gives a blank texture; other paths, or a call while logged out, an
// error. AppRequest comes back cancelled (nobody to invite). App events and purchases are logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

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

        /// <summary>
        /// Unlike the SDK's AccessToken, this one holds only the permission list, with no token
        /// string or expiry time, so a restored login never lapses.
        /// </summary>
        internal AccessToken(List<string> permissions) { Permissions = permissions; }

        public string UserId { get { return "local-player"; } }
        public IEnumerable<string> Permissions { get; private set; }
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IAppRequestResult : IResult { }

    internal class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }

        public Result(string error) { Error = error; ResultDictionary = new Dictionary<string, object>(); }
    }

    public static class FB
    {
        private static bool initialized;
        private static long? score;

        public static bool IsInitialized { get { return initialized; } }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        private static string TokenFile { get { return Path.Combine(Application.persistentDataPath, "facebook_token"); } }

        private static void Log(string message) { Debug.Log("[Facebook stand-in] " + message); }

        private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            SdkCallbackQueue.Post(() => { if (callback != null) callback(result); });
        }

        public static void Init(InitDelegate onInitComplete)
        {
            SdkCallbackQueue.Post(() =>
            {
                if (!initialized && File.Exists(TokenFile))
                    AccessToken.CurrentAccessToken = new AccessToken(new List<string>(File.ReadAllLines(TokenFile)));
                initialized = true;
                if (onInitComplete != null)
                    onInitComplete();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result result = new Result(null);
            // No login dialog appears: once Init has answered and the network is up, every
            // permission asked is granted at once and added to those already held. A login result
            // here is never cancelled and never declines a permission, where a real player could
            // back out or refuse some.
            if (!initialized || Application.internetReachability == NetworkReachability.NotReachable)
            {
                result.Error = initialized ? "The network is not reachable" : "FB.Init() has not been called";
            }
            else
            {
                List<string> granted = new List<string>(IsLoggedIn ? AccessToken.CurrentAccessToken.Permissions : new string[0]);
                foreach (string p in permissions)
                    if (!granted.Contains(p))
                        granted.Add(p);
                AccessToken.CurrentAccessToken = new AccessToken(granted);
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllLines(TokenFile, granted.ToArray());
            }
            Log(result.Error == null ? "logged in as local-player" : "login failed: " + result.Error);
            Answer<ILoginResult>(callback, result);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            string[] path = query.Split('?')[0].Trim('/').Split('/');
            Result result = new Result(null);
            string text;
            long value;
            if (!IsLoggedIn)
            {
                result.Error = "An active access token must be used to query information about the current user.";
            }
            else if (path.Length == 2 && path[1] == "picture" && method == HttpMethod.GET)
            {
                // A new Unity texture stands in for the downloaded picture; anything after '?',
                // such as a requested size, was dropped when the path was split.
                result.Texture = new Texture2D(128, 128);
            }
            else if (path.Length == 2 && path[1] == "scores" && method == HttpMethod.GET)
            {
                List<object> data = new List<object>();
                if (score.HasValue)
                {
                    Dictionary<string, object> user = new Dictionary<string, object>() { { "id", "local-player" }, { "name", "Local Player" } };
                    data.Add(new Dictionary<string, object>() { { "score", score.Value }, { "user", user } });
                }
                result.ResultDictionary["data"] = data;
            }
            else if (query.Trim('/') == "me/scores" && method == HttpMethod.POST && formData != null && formData.TryGetValue("score", out text) && long.TryParse(text, out value))
            {
                score = value;
                result.ResultDictionary["success"] = true;
                Log("score " + value + " published");
            }
            else
            {
                result.Error = "Unsupported request: " + method + " " + query;
            }
            Answer<IGraphResult>(callback, result);
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Result result = new Result(null);
            result.Cancelled = true;
            Log("app request: no friends to invite, dialog closed");
            Answer<IAppRequestResult>(callback, result);
        }

        public static void ActivateApp() { Log("app event: fb_mobile_activate_app"); }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            Log("app event: " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : "") + Describe(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
        {
            Log("purchase: " + logPurchase.ToString(CultureInfo.InvariantCulture) + " " + (currency ?? "USD") + Describe(parameters));
        }

        private static string Describe(Dictionary<string, object> parameters)
        {
            string text = "";
            if (parameters != null)
                foreach (KeyValuePair<string, object> pair in parameters)
                    text += " " + pair.Key + "=" + pair.Value;
            return text;
        }
    }
}
