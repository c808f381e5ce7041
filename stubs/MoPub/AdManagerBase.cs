// Stand-in for the maker's MoPub ad manager library: interstitial and rewarded ads, and the game counter for interstitials.
using System;
using System.Collections;
using UnityEngine;

namespace MIVEFEN.MoPubLib
{
	public abstract class AdManagerBase<T> : MonoBehaviour where T : MonoBehaviour
	{
		public static int gameCount;
		public static int gamesPerInterstitial = 3;
		public static Action InterstitialShownEvent;
		public static Action RewardedVideoShownEvent;

		static T instance;
		static bool initialised;

		static AdManagerBase()
		{
			AdsStandIn.resets.Add(() => { gameCount = 0; gamesPerInterstitial = 3; initialised = false; InterstitialShownEvent = RewardedVideoShownEvent = null; });
		}

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(instance.gameObject);
				}
				return instance;
			}
		}

		// Requests the ads: they are loaded (and reload after each show) while AdsStandIn.Fill is on.
		public void Init() { initialised = true; }

		public static void IncrementGameCounter() { gameCount++; }
		public static void ResetGameCounter() { gameCount = 0; }
		public static bool CanShowInGameInterstitial() { return gameCount >= gamesPerInterstitial && IsInterstitialReady(); }
		public static bool IsInterstitialReady() { return initialised && AdsStandIn.Fill; }
		public static bool IsRewardedVideoReady() { return initialised && AdsStandIn.Fill; }

		public static void ShowInGameInterstitial()
		{
			if (IsInterstitialReady())
				Show("interstitial:ingame", false);
		}

		public static void ShowRewardedVideo()
		{
			if (IsRewardedVideoReady())
				Show("rewarded", true);
		}

		public static bool TryShowEntryInterstitial()
		{
			if (!IsInterstitialReady())
				return false;
			Show("interstitial:entry", false);
			return true;
		}

		static void Show(string what, bool rewarded)
		{
			AdsStandIn.Shown.Add(what);
			Debug.Log("Ad shown: " + what);
			Instance.StartCoroutine(RaiseNextFrame(rewarded));
		}

		static IEnumerator RaiseNextFrame(bool rewarded)
		{
			yield return null;
			var shown = rewarded ? RewardedVideoShownEvent : InterstitialShownEvent;
			if (shown != null)
				shown();
		}
	}
}
