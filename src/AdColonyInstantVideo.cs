/*
 * Slides an on-screen video-ad button between its start position and an offset anchor, and plays a
 * MoPub video interstitial when triggered. Awake records the start position and builds the anchor;
 * Start subscribes to connectivity changes and runs Refresh every 8 seconds. Refresh slides the
 * button in only while jumpSlide is set, a video is ready and the device is online; otherwise it
 * requests a video and snaps the button back. PlayVideo hides the button, clears canShow and, if a
 * video is ready, grants a cash reward shortly after showing it.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdColonyInstantVideo : MonoBehaviour 
{
	public static AdColonyInstantVideo instance = null;
	public float xMoveOffset;
	public float yMoveOffset;
	public bool shown = false;
	bool isMoving = false;
	GameObject targetAnchor;
	Vector3 initPos;
	public bool jumpSlide = false;
	public bool canShow = false;
	public bool hasAd = false;
	bool isVisible=false;
	bool notFirst=false;
	public Action<ShowResult> unityAdsCallback;
	string videoId = "YOUR_MOPUB_AD_UNIT_ID";
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad (transform.parent.gameObject);
		initPos = transform.localPosition;
		targetAnchor = new GameObject("TargetAnchor");
		targetAnchor.transform.parent = transform.parent.transform;
		// The anchor sits under the same parent at the start position plus the offsets, e.g. start
		// (0,-200,0) with yMoveOffset 200 gives (0,0,0); offsets are read only here.
		targetAnchor.transform.localPosition = new Vector3(transform.localPosition.x+xMoveOffset, transform.localPosition.y+yMoveOffset, transform.localPosition.z);
	}
	void Start()
	{
		NetworkCheckerAndroid.onConnectivityChange += ConnectChanged;
		hasAd = AdColonyManager.CanShowAd ();
		InvokeRepeating ("Refresh", 8, 8);
	}
	void ConnectChanged(bool online)
	{
		Debug.Log ("DD 1");
		if (online)
		{
			Debug.Log("DD 2");
			MoPubUniversal.RequestVideoInterstitial (videoId);
		}
	}
	void CheckUnityAds()
	{
		if (!MoPubUniversal.IsVideoInterstitialReady(videoId))
		{
			MoPubUniversal.RequestVideoInterstitial (videoId);
			Debug.Log ("DD 3");
		}
	}
	public void SetCanShow(bool canShow)
	{
		if (!canShow)
		{
			CancelInvoke ("CheckStateAfterClose");
		}
		this.canShow = canShow;
	}
	void InvSet()
	{
		canShow = true;
	}
	public void SetHasAd(bool hasAd)
	{
		this.hasAd = hasAd;
	}
	public void Refresh()
	{
		Debug.Log ("REFRESHER");
		if (jumpSlide && MoPubUniversal.IsVideoInterstitialReady (videoId) && NetworkCheckerAndroid.instance.CheckConnectivity())
		{
			// This guard stops each 8-second tick from restarting the slide-in tween while the
			// button is already out.
			if (!isVisible)
			{
				Show ();
			}
		}
		else
		{
			MoPubUniversal.RequestVideoInterstitial (videoId);
			if (isVisible)
			{
				Hide(true);
			}
		}
	}
	public void Show()
	{
		isVisible = true;
		iTween.Stop(gameObject);
		// isVisible changes at once, but shown only turns true when the tween ends and
		// SetVisibleState(true) runs.
		iTween.MoveTo(gameObject, iTween.Hash( "position", targetAnchor.transform.localPosition, "time", 1f, "easetype", iTween.EaseType.easeOutBack, "oncompletetarget", gameObject, "oncomplete", "SetVisibleState", "oncompleteparams", true));
		isMoving = true;
	}
	void SetVisibleState (bool state)
	{
		shown = state;
		isMoving = false;
		if (shown)
		{
			// Only shines not yet started are started, so repeated shows don't restart them.
			ShineAdColony[] shines = GetComponentsInChildren<ShineAdColony>();
			for (int i = 0; i < shines.Length; i++)
			{
				if (!shines[i].started)
				{
					shines[i].StartShining();
				}
			}
		}
	}
	public void Hide(bool instant)
	{
		// Stopping the tween drops any pending SetVisibleState callback; in the instant path shown
		// and isMoving keep their earlier values.
		iTween.Stop(gameObject);
		isVisible = false;
		if (!instant)
		{
			iTween.Stop(gameObject);
			iTween.MoveTo(gameObject, iTween.Hash("position", initPos, "time", 1f, "easetype", iTween.EaseType.easeInBack, "oncompletetarget", gameObject, "oncomplete", "SetVisibleState", "oncompleteparams", false));
			isMoving = true;
		}
		else
		{
			gameObject.transform.localPosition = initPos;
		}
	}
	void PlayVideo()
	{
		Hide (true);
		SetCanShow (false);
		if (MoPubUniversal.IsVideoInterstitialReady (videoId))
		{
			MoPubUniversal.ShowVideoInterstitial (videoId);
			// The reward runs on a 0.5 second timer after the show call, not on a video-finished
			// event.
			Invoke ("getMoney", 0.5f);
		}
	}
	void getMoney()
	{
		int reward = 9999999;
		ShopManager.instance.CreditBalance (reward);
		MenuController.instance.UpdateMoney ();
		string message = "CONGRATULATIONS!\nYOU HAVE WON ";
		message += reward;
		message += " CASH";
		MenuController.instance.ShowOneButtonPopup (message, "BACK", MenuController.instance.CloseOneButtonPopup);
	}
	public void CheckStateAfterClose()
	{
		AdColonyManager.CheckState ();
	}
}
