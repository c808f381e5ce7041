// Stand-in for the Unity engine (UnityEngine): Object (null semantics of destroyed objects, Instantiate, Destroy).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;
		internal bool destroying;

		// Components share their GameObject's name, as in Unity.
		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && c.go != null)
					return c.go.name;
				return objectName;
			}
			set
			{
				Component c = this as Component;
				if (c != null && c.go != null)
					c.go.name = value;
				else
					objectName = value;
			}
		}

		internal Object CloneRaw()
		{
			return (Object)MemberwiseClone();
		}

		// A destroyed object compares equal to null (Unity's overloads).
		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a);
			bool bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		/// <summary>
		/// A destroyed object equals null through == but not through Equals here, while Unity's
		/// Equals also treats a destroyed object as equal to null.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity); }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		// Only objects that are active in the hierarchy, as Unity.
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				if (go is T g)
					found.Add(g);
				foreach (Component c in go.components)
				{
					if (c is T t)
						found.Add(t);
				}
			}
			return found.ToArray();
		}
	}
}
