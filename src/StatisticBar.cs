using UnityEngine;

/// <summary>
/// A stat bar of the garage; the fill's x scale is the value, 0 to 1.
/// </summary>
public class StatisticBar : MonoBehaviour
{
	public Transform fill;

	public void SetValue(float normalized)
	{
		Vector3 scale = fill.localScale;
		scale.x = Mathf.Clamp01(normalized);
		fill.localScale = scale;
	}
}
