/*
 * Jitters the object's local position every LateUpdate by up to amount on x and y, removing itself
 * once duration passes.
 */
using UnityEngine;

/// <summary>
/// Shakes the object for a while (duration 0: until removed).
/// </summary>
public class Shake : MonoBehaviour
{
	public float amount;
	public float duration;
	private float elapsed;
	private Vector3 offset;

	public void StartShake(float amount, float duration)
	{
		this.amount = amount;
		this.duration = duration;
		elapsed = 0f;
	}

	void LateUpdate()
	{
		// Undoing last frame's offset first keeps the jitters from adding up and drifting the
		// object away from its rest position.
		transform.localPosition -= offset;
		elapsed += Time.deltaTime;
		if (duration > 0f && elapsed >= duration)
		{
			Destroy(this);
			offset = Vector3.zero;
			return;
		}
		offset = new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f);
		transform.localPosition += offset;
	}
}
