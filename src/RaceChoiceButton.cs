using UnityEngine;

/// <summary>
/// Mode or map button: stores the chosen mode or map in Global before sending its method.
/// </summary>
public class RaceChoiceButton : Button
{
	public bool setsMode;
	public Global.PlayModeType mode;
	public bool setsScene;
	public Global.SceneType scene;

	public override void OnTouchUp()
	{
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
