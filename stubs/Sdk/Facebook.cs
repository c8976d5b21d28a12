// Stand-in for the Facebook SDK (Facebook.Unity): initialisation, a login that a later frame
// answers as the real login dialog does, log out, and a link share that answers with the JSON
// a real post returns. Nothing goes to a network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public DateTime ExpirationTime { get; set; }
    }

    class Result : ILoginResult, IShareResult, IAccessTokenRefreshResult
    {
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }

        public override string ToString()
        {
            return RawResult;
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// onHideUnity is never called, and onInitComplete runs before Init returns, while the real
        /// SDK finishes initialising later and calls onHideUnity when its dialogs cover the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            Console.WriteLine("[facebook] initialized");
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[facebook] app activated");
        }

        /// <summary>The login dialog answers on a later frame.</summary>
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Console.WriteLine("[facebook] login dialog for " + string.Join(",", permissions ?? new string[0]));
            Engine.Later(() =>
            {
                IsLoggedIn = true;
                Console.WriteLine("[facebook] logged in");
                // Every login succeeds, whatever the permissions, and the result it gives has no
                // RawResult and no AccessToken.
                if (callback != null) callback(new Result());
            });
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            Console.WriteLine("[facebook] logged out");
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Console.WriteLine("[facebook] post shared: " + contentTitle + " " + contentURL);
            if (callback != null) callback(new Result { RawResult = "{\"posted\":true}" });
        }
    }
}
