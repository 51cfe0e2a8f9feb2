/*
 * Initialises the Facebook SDK when the object wakes, and logs an app activation each time the app
 * starts or resumes. The first initialisation also requests deferred app link data, which is only
 * logged.
 */
using Facebook.Unity;
using UnityEngine;

public class FacebookBehaviour : MonoBehaviour {

    private void Awake()
    {
        HandleActivation();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Unity passes false on resume, so activation is recorded on return from background but
        // not on pause.
        if (pauseStatus == false)
        {
            HandleActivation();
        }
    }

    private void HandleActivation()
    {
        if (!FB.IsInitialized)
            FB.Init(InitCallback, null, null);
        else
            FB.ActivateApp();
    }

    void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            Debug.Log("Facebook SDK initialised");
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
        // Runs whether or not initialisation succeeded.
        FetchDeferredAppLinkData();
    }

    void FetchDeferredAppLinkData()
    {
        FB.Mobile.FetchDeferredAppLinkData(
            delegate (IAppLinkResult result) {
                Debug.Log("FB.Mobile.FetchDeferredAppLinkData(): " +
                          "Url: " + result.Url
                          + " Raw result: " + result.RawResult
                          + " Result: " + result);
            }
        );
    }
}
