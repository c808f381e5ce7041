using UnityEngine;

/// <summary>
/// Script of loader_scene: loads the race scene MenuController.StartGame chose.
/// </summary>
public class LoaderScene : MonoBehaviour
{
	void Start()
	{
		Application.LoadLevelAsync(Global.sceneToLoad);
	}
}
