// Stand-in for the Facebook SDK (Facebook.Unity): login succeeds as $FB_USER_ID or is cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult { }

    public interface ILoginResult : IResult { }

    class LoginResult : ILoginResult { }

    public class AccessToken
    {
        class State { public AccessToken current; }

        public static AccessToken CurrentAccessToken
        {
            get => DOTweenComponent.State<State>().current;
            internal set => DOTweenComponent.State<State>().current = value;
        }

        public string UserId { get; }

        internal AccessToken(string userId) => UserId = userId;
    }

    public static class FB
    {
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("[Facebook] logout");
        }

        /// <summary>
        /// No dialog appears, unlike the SDK: a frame later, login uses the FB_USER_ID variable or
        /// ends as cancelled when it is empty, and the result carries no data.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string id = Environment.GetEnvironmentVariable("FB_USER_ID");
            var token = string.IsNullOrEmpty(id) ? null : new AccessToken(id);
            DOTweenComponent.Later(() =>
            {
                AccessToken.CurrentAccessToken = token;
                Debug.Log(token == null ? "[Facebook] login cancelled" : "[Facebook] login ok " + id);
                callback?.Invoke(new LoginResult());
            });
        }
    }
}
