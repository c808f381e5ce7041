// Stand-in for the Unity engine (UnityEngine): Input (touches, keys, mouse simulated from touches), Touch, TouchPhase.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	/// <summary>
	/// Holds only fingerId, position and phase, while Unity's Touch also carries deltaPosition,
	/// tapCount, deltaTime and more.
	/// </summary>
	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		class Finger
		{
			public Vector2 pos;
			public Vector2 lastPos;
			public int frames;
			public bool release;
			public bool ended;
		}

		static SortedDictionary<int, Finger> fingers = new SortedDictionary<int, Finger>();
		static Touch[] current = new Touch[0];
		static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static Vector3 mousePos;
		static bool mouseHeld, mouseDown, mouseUp;
		internal static Vector3 accel;

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static Vector3 mousePosition { get { return mousePos; } }
		/// <summary>
		/// Only button 0 ever reads as pressed here, and only from the first touch, so right and
		/// middle buttons always give false, unlike desktop Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Vector3 acceleration { get { return accel; } }

		internal static void SetTouch(int fingerId, Vector2 position)
		{
			Finger f;
			if (fingers.TryGetValue(fingerId, out f) && !f.ended)
			{
				f.pos = position;
				f.release = false;
			}
			else
				fingers[fingerId] = new Finger { pos = position, lastPos = position };
		}

		internal static void Release(int fingerId)
		{
			Finger f;
			if (fingers.TryGetValue(fingerId, out f))
				f.release = true;
		}

		internal static void PressKey(KeyCode key) { pendingKeys.Add(key); }

		// This frame's touch phases, key downs and mouse state (Unity's simulateMouseWithTouches).
		internal static void BeginFrame()
		{
			List<int> gone = new List<int>();
			foreach (KeyValuePair<int, Finger> kv in fingers)
			{
				if (kv.Value.ended)
					gone.Add(kv.Key);
			}
			foreach (int id in gone)
				fingers.Remove(id);

			List<Touch> list = new List<Touch>();
			foreach (KeyValuePair<int, Finger> kv in fingers)
			{
				Finger f = kv.Value;
				TouchPhase phase;
				if (f.frames == 0)
					phase = TouchPhase.Began;
				else if (f.release)
				{
					phase = TouchPhase.Ended;
					f.ended = true;
				}
				else if (f.pos.x != f.lastPos.x || f.pos.y != f.lastPos.y)
					phase = TouchPhase.Moved;
				else
					phase = TouchPhase.Stationary;
				f.frames++;
				f.lastPos = f.pos;
				list.Add(new Touch { fingerId = kv.Key, position = f.pos, phase = phase });
			}
			current = list.ToArray();

			keysDown = pendingKeys;
			pendingKeys = new HashSet<KeyCode>();

			if (current.Length > 0)
			{
				Touch t = current[0];
				mousePos = t.position;
				mouseDown = t.phase == TouchPhase.Began;
				mouseUp = t.phase == TouchPhase.Ended;
				mouseHeld = !mouseUp;
			}
			else
				mouseHeld = mouseDown = mouseUp = false;
		}

		internal static void Reset()
		{
			fingers.Clear();
			current = new Touch[0];
			pendingKeys.Clear();
			keysDown = new HashSet<KeyCode>();
			mousePos = Vector3.zero;
			mouseHeld = mouseDown = mouseUp = false;
			accel = Vector3.zero;
		}
	}
}
