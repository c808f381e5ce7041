using UnityEngine;

/// <summary>
/// Corner flag of a buy-money offer; none hides it, the others show their label.
/// </summary>
public class FlagToggle : MonoBehaviour
{
	public enum FlagType
	{
		best_value,
		most_popular,
		none
	}

	public TextMesh label;

	public void SetFlag(FlagType flag)
	{
		gameObject.SetActive(flag != FlagType.none);
		label.text = flag.ToString().Replace('_', ' ').ToUpper();
	}
}
