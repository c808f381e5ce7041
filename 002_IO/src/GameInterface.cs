using System;
using UnityEngine;

/// <summary>
/// The race's screen: lives, combo, floating texts, over-100 popup, revive and result windows.
/// </summary>
public class GameInterface : MonoBehaviour
{
	public static GameInterface instance;

	public GameObject heartBits;
	public GameObject brokenGlass;
	public GameObject resultWindow;

	void Awake()
	{
		instance = this;
	}

	public void SetComboCount(int count)
	{
	}

	public void ShowFloatingText(Vector3 screenPos, int value, bool isScore = true)
	{
	}

	public void ShowOver100Popup()
	{
	}

	public void UpdateLifes(bool lost)
	{
	}

	public void StartCounting(Action onDone)
	{
		onDone();
	}

	void OpenReviveWindow()
	{
	}

	public void OpenResultWindow()
	{
	}

	public void CloseResultWindow()
	{
	}
}
