/*
 * Offers a revive after a crash: if a revive is still allowed and a rewarded video is ready, it
 * shows a countdown window, otherwise it goes straight to the result window. Revive plays the
 * video and, once the ad manager reports it shown, clears game over and resets the car through a
 * countdown. It also sets s_CanRevive to false, so a later call to Show goes straight to results.
 * When the countdown runs out, the window skips to the results.
 */
using UnityEngine;
using System.Collections;

public class ReviveWindow : MonoBehaviour {

	public TextMesh CounterText;

	private string videoId = "YOUR_VIDEO_AD_UNIT_ID";
	public static bool s_CanRevive = true;
	private float _TimeScale = 1f;
	
	void Start(){
		s_CanRevive = true;
	}

	public void Show(){
		Show(5f);
	}

	public void Show(float duration){
		// The car collider is turned off even when the window is already open.
		GameController.instance.playerObj.carCollider.enabled = false;
		if(gameObject.activeInHierarchy)	return;

		if(!s_CanRevive || !MIVEFEN.MoPubLib.AdManagerBase<AdManager>.IsRewardedVideoReady()) { 
			GameInterface.instance.OpenResultWindow();
			return;
		}
		// The countdown steps from 5 down by 0.1, about 50 steps, each waiting _TimeScale * 0.1
		// seconds; for a duration of 10, _TimeScale is 2, each step waits 0.2 s, and the whole
		// countdown takes about 10 s.
		_TimeScale = duration/5f;
		gameObject.SetActive(true);
		StartCoroutine(CountDown());
	}

	public void Hide(){
		gameObject.SetActive(false);
	}

	private void Revive(){
		s_CanRevive = false;
		if(GameInterface.instance.resultWindow.activeInHierarchy){
			SwrveEventsHelper.Instance.SendReviveResumeSessionEvent();
		} else {
			SwrveEventsHelper.Instance.SendReviveSessionEvent();
		}
		
		if(MIVEFEN.MoPubLib.AdManagerBase<AdManager>.IsRewardedVideoReady()) {
			MIVEFEN.MoPubLib.AdManagerBase<AdManager>.ShowRewardedVideo();
			MIVEFEN.MoPubLib.AdManagerBase<AdManager>.RewardedVideoShownEvent += ReviveAfterWatched;
		}
	}

	private void ReviveAfterWatched(){
		// Unsubscribes first, so the handler runs once per revive.
		MIVEFEN.MoPubLib.AdManagerBase<AdManager>.RewardedVideoShownEvent -= ReviveAfterWatched;
		SwrveComponent.Instance.SDK.Purchase("Video.Revive", "Video", 1, 1);
		ResultWindow.s_IsAfterVideo = true;
		GameInterface.instance.CloseResultWindow();
		GameInterface.instance.brokenGlass.SetActive(false);
		GameController.instance.gameOver = false;
		GameController.instance.carResetting = true;
		GameController.instance.carCamera.speed = GameController.instance.playerObj.currentSpeed;
		MIVEFEN.MoPubLib.AdManagerBase<AdManager>.gameCount -= TSVManager.instance.IngameMoveForward;
		GameInterface.instance.StartCounting(ResetCar);
		Hide();
	}

	private void ResetCar(){
		GameController.instance.playerObj.Invoke("RestartCar", 0f);
	}

	private void SkipRevive(){
		SkipRevive(true);
	}

	private void SkipRevive(bool report){
		if(report) SwrveEventsHelper.Instance.SendSkipSessionsEvent();
		StopCoroutine(CountDown());
		GameInterface.instance.OpenResultWindow();
		Hide();
	}

	private IEnumerator CountDown(){
		float counter = 5f;
		while(counter > 0f){
			yield return new WaitForEndOfFrame();
			CounterText.text = counter.ToString("0");
			yield return new WaitForSeconds(_TimeScale * 0.1f);
			counter -= 0.1f;
		}
		SkipRevive(false);
	}
}
