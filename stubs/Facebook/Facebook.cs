// Stand-in for the Facebook SDK for Unity (Facebook.Unity): Init, ActivateApp, and a login with
// read permissions that logs in with a token, unless the player cancels it (CancelNextLogin).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult { AccessToken AccessToken { get; } bool Cancelled { get; } }

    public sealed class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class FB
    {
        /// <summary>The player's answer to the next login dialog: true closes it without logging in.</summary>
        public static bool CancelNextLogin;
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInit, HideUnityDelegate onHide = null) { IsInitialized = true; onInit?.Invoke(); }
        public static void ActivateApp() => Debug.Log("FB.ActivateApp");

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            bool cancel = CancelNextLogin;
            CancelNextLogin = false;
            AccessToken.CurrentAccessToken = cancel ? null
                : new AccessToken { TokenString = "token-" + SystemInfo.deviceUniqueIdentifier, UserId = "fbuser", Permissions = new List<string>(permissions) };
            callback(new LoginResult(cancel ? null : AccessToken.CurrentAccessToken));
        }

        sealed class LoginResult : ILoginResult
        {
            public LoginResult(AccessToken t) { AccessToken = t; }
            public AccessToken AccessToken { get; }
            public bool Cancelled => AccessToken == null;
        }
    }
}
