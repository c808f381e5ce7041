/*
 * Pulses the object's scale with iTween: the first beat comes after _Delay seconds, then one every
 * _Interval seconds, each lasting _Time.
 */
using UnityEngine;

public class HeartBit : MonoBehaviour {
	[SerializeField]
	private Vector3  _ScaleMod = new Vector3(0.1f, 0.1f, 0);
	[SerializeField]
	private float _Delay = 1f;
	[SerializeField]
	private float _Time = 1f;
	[SerializeField]
	private float _Interval = 5f;

	void Start () {
		Invoke ("Beat", _Delay);
	}
	
	void Beat () {
		iTween.PunchScale(gameObject, _ScaleMod,_Time);

		Invoke ("Beat", _Interval);
	}
}
