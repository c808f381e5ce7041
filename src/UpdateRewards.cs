using UnityEngine;

/// <summary>
/// Checks, on the main menu, for a reward for updating the game. No update reward is configured, so
/// the check is done as soon as the menu starts; the Loader waits for it.
/// </summary>
public class UpdateRewards : MonoBehaviour
{
	public static bool s_UpdateChecked = false;

	void Start()
	{
		s_UpdateChecked = true;
	}
}
