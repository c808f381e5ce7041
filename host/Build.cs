using System;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Small helpers the scene builders use to lay out objects as Unity's inspector would hold them.
	/// Art is not rebuilt: renderers and sprites are blank placeholders.
	/// </summary>
	public static class Build
	{
		public static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
		{
			T component = go.AddComponent<T>();
			if (init != null)
			{
				init(component);
			}
			return component;
		}

		public static TextMesh Text(string name, Transform parent, float x, float y, string text = "")
		{
			TextMesh mesh = Obj(name, parent, x, y).AddComponent<TextMesh>();
			mesh.text = text;
			return mesh;
		}

		public static SpriteRenderer Sprite(string name, Transform parent, float x = 0f, float y = 0f, float w = 1f, float h = 1f)
		{
			GameObject go = Obj(name, parent, x, y);
			go.transform.localScale = new Vector3(w, h, 1f);
			SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
			sprite.material = new Material();
			return sprite;
		}

		public static MeshRenderer Mesh(string name, Transform parent, float x = 0f, float y = 0f, float w = 1f, float h = 1f)
		{
			GameObject go = Obj(name, parent, x, y);
			go.transform.localScale = new Vector3(w, h, 1f);
			MeshRenderer mesh = go.AddComponent<MeshRenderer>();
			mesh.material = new Material();
			return mesh;
		}

		/// <summary>
		/// A tappable box of w by h world units with a label child.
		/// </summary>
		public static GameObject Box(string name, Transform parent, float x, float y, float w, float h, string label = null)
		{
			GameObject go = Obj(name, parent, x, y);
			go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1f);
			if (label != null)
			{
				Text("Label", go.transform, 0f, 0f, label);
			}
			return go;
		}

		/// <summary>
		/// A game Button: tapping it sends method to target.
		/// </summary>
		public static GameObject Button(string name, Transform parent, float x, float y, GameObject target, string method, string label = null, float w = 160f, float h = 60f)
		{
			GameObject go = Box(name, parent, x, y, w, h, label);
			global::Button button = go.AddComponent<global::Button>();
			button.target = target;
			button.method = method;
			return go;
		}
	}
}
