using UnityEngine;

/// <summary>
/// Mode or map button: stores the chosen mode or map in Global before sending its method. A map
/// other than suburbs and desert stays locked (lockObject shown, taps ignored) until PlayerPrefs
/// holds 1 under the map's enum name, as MenuController.StartGame reads it.
/// </summary>
public class RaceChoiceButton : Button
{
	public bool setsMode;
	public Global.PlayModeType mode;
	public bool setsScene;
	public Global.SceneType scene;
	public GameObject lockObject;

	void OnEnable()
	{
		if (lockObject != null)
		{
			lockObject.SetActive(IsLocked());
		}
	}

	bool IsLocked()
	{
		return setsScene && scene != Global.SceneType.suburbs && scene != Global.SceneType.desert && PlayerPrefs.GetInt(scene.ToString(), 0) != 1;
	}

	public override void OnTouchUp()
	{
		if (IsLocked())
		{
			return;
		}
		if (setsMode)
		{
			Global.playModeType = mode;
		}
		if (setsScene)
		{
			Global.sceneType = scene;
		}
		base.OnTouchUp();
	}
}
