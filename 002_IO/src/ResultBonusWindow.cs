using UnityEngine;

/// <summary>
/// The daily race's result window.
/// </summary>
public class ResultBonusWindow : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}
}
