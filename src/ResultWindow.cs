using UnityEngine;

/// <summary>
/// The race result window; its ScoreWindow counts the rewards up when it is shown.
/// </summary>
public class ResultWindow : MonoBehaviour
{
	public static bool s_IsAfterVideo = false;

	public void Show()
	{
		gameObject.SetActive(true);
	}
}
