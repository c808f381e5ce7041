// Stand-in for the maker's privacy notice: shown until accepted once, then closes itself at start.
using System;
using UnityEngine;

namespace MIVEFEN.Other.Info
{
	public class PrivacyPolicy : MonoBehaviour
	{
		public static Action<bool> onClosed;

		void Start()
		{
			if (PlayerPrefs.GetInt("privacyAccepted", 0) != 1)
				return;
			gameObject.SetActive(false);
			onClosed?.Invoke(true);
		}

		public void Close()
		{
			PlayerPrefs.SetInt("privacyAccepted", 1);
			PlayerPrefs.Save();
			gameObject.SetActive(false);
			onClosed?.Invoke(true);
		}
	}
}
