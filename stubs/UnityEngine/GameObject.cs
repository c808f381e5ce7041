// Stand-in for the Unity engine (UnityEngine): GameObject (components, active state, tags, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal long id;
		internal bool isAsset;
		internal bool keepOnLoad;
		bool active = true;
		Transform tr;

		// Created active, at the root of the current scene, with its Transform.
		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			tr.seq = Engine.NextSeq();
			components.Add(tr);
			Engine.Register(this);
		}

		public Transform transform { get { return tr; } }
		/// <summary>
		/// Any string is kept as the tag here, while Unity throws when the tag is not defined in
		/// its tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !active)
					return false;
				Transform p = tr.parentTransform;
				return p == null || p.go.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			bool now = activeInHierarchy;
			if (was != now)
				Engine.ActiveChanged(this, now);
		}

		internal void SetActiveRaw(bool value) { active = value; }

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.AddComponent(this, typeof(T));
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t)
					return t;
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
			{
				if (c is T t)
					list.Add(t);
			}
			return list.ToArray();
		}

		// Searches this object and its children, depth-first, active objects only.
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
			{
				if (c is T t)
					list.Add(t);
			}
			foreach (Transform child in go.tr.children)
				Collect(child.go, includeInactive, list);
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }

		// Active scene objects only; "a/b" walks down from a root named a.
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Engine.objects)
				{
					if (go.tr.parentTransform != null || go.name != rootName)
						continue;
					Transform t = slash < 0 ? go.tr : go.tr.Find(path.Substring(slash + 1));
					if (t != null && t.go.activeInHierarchy)
						return t.go;
				}
				return null;
			}
			foreach (GameObject go in Engine.objects)
			{
				if (go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		/// <summary>
		/// An unknown tag just yields an empty array in this stub, unlike Unity, which throws when
		/// the tag is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.tag == tag && go.activeInHierarchy)
					list.Add(go);
			}
			return list.ToArray();
		}
	}
}
