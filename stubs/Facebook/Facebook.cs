// Stand-in for the Facebook SDK (Facebook.Unity): login succeeds as $FB_USER_ID or is cancelled; app events are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening.Core;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    class LoginResult : ILoginResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public class AccessToken
    {
        class State { public AccessToken current; }

        public static AccessToken CurrentAccessToken
        {
            get => DOTweenComponent.State<State>().current;
            internal set => DOTweenComponent.State<State>().current = value;
        }

        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }

        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions?.ToList() ?? new List<string>();
        }
    }

    public static class FB
    {
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("[Facebook] logout");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string id = Environment.GetEnvironmentVariable("FB_USER_ID");
            var r = new LoginResult();
            if (string.IsNullOrEmpty(id)) { r.Cancelled = true; r.RawResult = "{\"cancelled\":true}"; }
            else { r.AccessToken = new AccessToken(id, permissions); r.RawResult = "{\"user_id\":\"" + id + "\"}"; }
            DOTweenComponent.Later(() =>
            {
                AccessToken.CurrentAccessToken = r.AccessToken;
                Debug.Log(r.Cancelled ? "[Facebook] login cancelled" : "[Facebook] login ok " + id);
                callback?.Invoke(r);
            });
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Debug.Log("[Facebook] event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + " " + Fmt(parameters));

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) =>
            Debug.Log("[Facebook] purchase " + logPurchase + " " + currency + " " + Fmt(parameters));

        static string Fmt(Dictionary<string, object> d) => "{" + string.Join(", ", (d ?? new Dictionary<string, object>()).Select(kv => kv.Key + "=" + kv.Value)) + "}";
    }
}
