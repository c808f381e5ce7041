/*
 * Decides after each race whether an interstitial ad plays before the results. Either way the
 * result window, or the bonus window in daily race mode, is shown, either right away or once the
 * ad manager reports the interstitial shown.
 */
using UnityEngine;

public class ShowResultsOrVideo : MonoBehaviour {

	public static int s_GameplayCounter = 0;

	[SerializeField] private ResultWindow _ResultWindow;
	[SerializeField] private ResultBonusWindow _ResultBonusWindow;


	public void Show(){
		if(!CheckRacesCountAndShowVideo()){
			ShowResults();
		}
	}

	private bool CheckRacesCountAndShowVideo(){
		// Static, so the count carries across instances for the whole run and is never reset here.
		s_GameplayCounter ++;
		bool useAds = (PlayerPrefs.GetInt("noAds", 0) == 0 && TSVManager.instance.IngameSessionCounter != 0 && Global.SessionsCount >= TSVManager.instance.IngameSessionCounter);

		// E.g. rotation 3 and start 1 shows on races 1, 4, 7; a rotation of 1 instead shows on
		// every race after the start.
		bool showCondition = s_GameplayCounter % TSVManager.instance.IngameRotationCounter == TSVManager.instance.IngameRotationStart;
		if(TSVManager.instance.IngameRotationCounter == 1){
			showCondition = s_GameplayCounter > TSVManager.instance.IngameRotationStart;
		}
		// Incremented on every call, whether or not an ad is shown.
		MIVEFEN.MoPubLib.AdManagerBase<AdManager>.IncrementGameCounter();
		if(useAds && showCondition && MIVEFEN.MoPubLib.AdManagerBase<AdManager>.IsInterstitialReady()){
			MIVEFEN.MoPubLib.AdManagerBase<AdManager>.InterstitialShownEvent += WatchedVideo;
			MIVEFEN.MoPubLib.AdManagerBase<AdManager>.ShowInGameInterstitial();
			return true;
		}
		return false;
	}


	private void WatchedVideo(){
		MIVEFEN.MoPubLib.AdManagerBase<AdManager>.InterstitialShownEvent -= WatchedVideo;
		// The handler removes itself and resets the ad manager's game counter before showing the
		// results.
		MIVEFEN.MoPubLib.AdManagerBase<AdManager>.ResetGameCounter();
		ShowResults();
	}

	private void ShowResults(){
		if(Global.playModeType == Global.PlayModeType.daily_race)
			_ResultBonusWindow.Show();
		else
			_ResultWindow.Show();

		SwrveEventsHelper.Instance.SendRaceEvent(SwrveEventsHelper.RaceState.finish);
	}
}
