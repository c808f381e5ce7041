// Stand-in for the iTween tweening library: moves and scales transforms over frames.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInBack, easeOutBack }

	enum Kind { Move, Punch }

	Kind kind;
	Vector3 from, to;
	float time, elapsed;
	/// <summary>
	/// Left unset, the ease is linear here, whereas iTween's default ease type is easeOutExpo.
	/// </summary>
	EaseType ease;
	string oncomplete;
	GameObject oncompletetarget;
	object oncompleteparams;
	bool stopped;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		// Tweens localPosition, while iTween's MoveTo moves in world space unless islocal is
		// given; the 1 s default time matches iTween.
		var tween = Add(target, Kind.Move, target.transform.localPosition, (Vector3)args["position"], args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f);
		if (args["easetype"] is EaseType)
			tween.ease = (EaseType)args["easetype"];
		tween.oncomplete = args["oncomplete"] as string;
		tween.oncompletetarget = args["oncompletetarget"] as GameObject ?? target;
		tween.oncompleteparams = args["oncompleteparams"];
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		Vector3 p = target.transform.localPosition;
		Add(target, Kind.Move, p, p + amount, time);
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		Vector3 s = target.transform.localScale;
		Add(target, Kind.Punch, s, amount, time);
	}

	public static void Stop(GameObject target)
	{
		foreach (var tween in target.GetComponents<iTween>())
		{
			tween.stopped = true;
			Destroy(tween);
		}
	}

	static iTween Add(GameObject target, Kind kind, Vector3 from, Vector3 to, float time)
	{
		// As iTween's conflict check: a new tween replaces a running one of the same kind.
		foreach (var old in target.GetComponents<iTween>())
		{
			if (old.kind == kind)
			{
				old.stopped = true;
				Destroy(old);
			}
		}
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.from = from;
		tween.to = to;
		tween.time = time;
		return tween;
	}

	void Update()
	{
		if (stopped)
			return;
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		if (kind == Kind.Punch)
			transform.localScale = t < 1f ? from + to * Mathf.Sin(Mathf.PI * t) : from;
		else
			transform.localPosition = t < 1f ? from + (to - from) * Ease(t) : to;
		if (t < 1f)
			return;
		stopped = true;
		Destroy(this);
		if (oncomplete != null && oncompletetarget != null)
		{
			if (oncompleteparams != null)
				oncompletetarget.SendMessage(oncomplete, oncompleteparams);
			else
				oncompletetarget.SendMessage(oncomplete);
		}
	}

	float Ease(float t)
	{
		const float s = 1.70158f;
		switch (ease)
		{
			case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
			case EaseType.easeOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			default: return t;
		}
	}
}
