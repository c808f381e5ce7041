/*
 * Starts up the game and hands control to the main menu. Awake sets up Swrve analytics and push,
 * notifications, network checks and graphics quality. Start runs the Load coroutine. Load waits
 * for the privacy popup to close, then for the MainMenu scene and the reward update check, then
 * for ad management, and may show an entry interstitial. The object survives the scene change
 * through DontDestroyOnLoad. It sets Global.loaderDone and destroys itself when finished.
 */
using System.Security.Cryptography;
using UnityEngine;
using System.Collections.Generic;
using MIVEFEN.MoPubLib;
using System.Collections;

#pragma warning disable 0414 
public class Loader : MonoBehaviour
{
    public GameObject wheelObject;
    public GameObject loaderObject;
    private bool spinWheel = false;

    public float adLoadTimeout = 20f;

    bool privacyClosed = false;

    float speed = 200f;
    
    
    
    private const string SENDER_ID = "YOUR_GCM_SENDER_ID";
    #region Swrve
    void InitSwrve()
    {
        DontDestroyOnLoad(SwrveComponent.Instance.gameObject);
        SwrveComponent.Instance.Config.SelectedStack = Swrve.Stack.EU;
        SwrveComponent.Instance.Config.PushNotificationEnabled = true;
        SwrveComponent.Instance.Config.GCMSenderId = SENDER_ID;
        SwrveComponent.Instance.Config.GCMPushNotificationTitle = "Highways Await!";
        SwrveComponent.Instance.Config.GCMPushNotificationIconId = "ic_notif";
        SwrveComponent.Instance.Config.GCMPushNotificationLargeIconId = "ic_notif_large";
        SwrveComponent.Instance.Config.GCMPushNotificationAccentColor = 2;
        SwrveComponent.Instance.Config.AppStore = "google";
        SwrveComponent.Instance.SDK.GlobalMessageListener = new SwrveMessageListener();
        SwrveComponent.Instance.SDK.GlobalCustomButtonListener = new SwrveButtonListener();
        SwrveComponent.Instance.SDK.PushNotificationListener = new SwrvePushNotificationListener();

        // initialize with your APP_ID and API_KEY
        SwrveComponent.Instance.Init(0, "YOUR_SWRVE_API_KEY");
        // Starting and pausing Swrve both update the user's balance property.
        SwrveEventsHelper.OnSwrveStart = SwrveEventsHelper.OnSwrvePause = SwrveUserProperties.UpdateUserBalance;
    }
    #endregion

    void Awake()
    {
        InitSwrve();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Notifications.Init();
        NetworkCheckerAndroid.Init();
        DontDestroyOnLoad(gameObject);

		MIVEFEN.Other.Info.PrivacyPolicy.onClosed += OnClose;

        // Stored settings 0, 1 and 2 map to quality levels 0, 2 and 4; any other value leaves the
        // current quality unchanged.
        switch (PlayerPrefs.GetInt("graphics", 0))
        {
            case 0:
                QualitySettings.SetQualityLevel(0, false);
                break;
            case 1:
                QualitySettings.SetQualityLevel(2, false);
                break;
            case 2:
                QualitySettings.SetQualityLevel(4, false);
                break;
        }
    }

    void Start()
    {
        Global.SetLastActivity();
        StartCoroutine("Load");
    }


    private IEnumerator Load()
    {
        spinWheel = true;
        // Waits until OnClose sets privacyClosed; if the privacy popup never raises onClosed, the
        // main menu never loads.
        while (!privacyClosed)
            yield return null;

        AsyncOperation asyncOp = Application.LoadLevelAsync("MainMenu");
        // The scene must finish loading and UpdateRewards must finish its check before ads are
        // handled.
        while (!asyncOp.isDone || !UpdateRewards.s_UpdateChecked)
            yield return null;

        yield return StartCoroutine("WaitForInterstitialCache");
    }

    IEnumerator WaitForInterstitialCache()
    {
        float timeout = adLoadTimeout;

        while (!TSVManager.instance.IsAdManagementReady)
        {
            yield return null;
        }

        // The entry interstitial is tried only when ads are allowed and enough sessions have
        // passed: with a threshold of 3, a second session skips it.
        bool showEntry = Global.CanShowAds && Global.SessionsCount >= TSVManager.instance.EntrySessionCounter;

        AdManager.Instance.Init();

        // Each frame subtracts its own duration, so with the default 20 the tries stop after about
        // 20 seconds; a shown ad ends the loop at once.
        while (showEntry && timeout > 0f)
        {
            if (AdManager.TryShowEntryInterstitial())
            {
                break;
            }
            timeout -= Time.deltaTime;

            yield return null;
        }

        Global.loaderDone = true;
        // Destroying the loader also runs OnDestroy, which removes the privacy callback.
        Destroy(gameObject);
    }

    private void LoadLevel()
    {
        Application.LoadLevel("MainMenu");
    }

    void OnClose(bool b)
    {
        privacyClosed = true;
    }

    private void OnDestroy()
    {
		MIVEFEN.Other.Info.PrivacyPolicy.onClosed -= OnClose;
    }

    private void Update()
    {
        if (spinWheel)
        {
            Vector3 euler = wheelObject.transform.localEulerAngles;
            // Multiplying by frame time turns the wheel at 200 degrees per second whatever the
            // frame rate.
            euler.z -= speed * Time.deltaTime;
            wheelObject.transform.localEulerAngles = euler;
        }
    }
}
#pragma warning restore 0414
