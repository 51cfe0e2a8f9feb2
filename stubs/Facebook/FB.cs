// Stand-in for the Facebook SDK's Facebook.Unity (SDK not available here): init, app activation, deferred app links.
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

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    public static class FB
    {
        static FB()
        {
            Engine.Resetting += () => IsInitialized = false;
        }

        public static bool IsInitialized { get; private set; }

        /// <summary>Marks the SDK initialised and calls onInitComplete at once.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Debug.Log("FB.ActivateApp");
        }

        public static class Mobile
        {
            /// <summary>Calls back at once with a result that holds no link.</summary>
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                if (callback != null)
                {
                    callback(new AppLinkResult());
                }
            }
        }

        private class AppLinkResult : IAppLinkResult
        {
            public string Url { get { return ""; } }

            public string RawResult { get { return "{\"url\":\"\"}"; } }

            public override string ToString()
            {
                return "AppLinkResult (no deferred app link)";
            }
        }
    }
}
