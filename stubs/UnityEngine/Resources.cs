// Stand-in for the Unity engine (UnityEngine): Resources (registered prefabs, text files next to the program), TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }

		internal TextAsset(string text)
		{
			this.text = text;
		}
	}

	public static class Resources
	{
		// A prefab registered by path, else Resources/<path>.txt or .tsv next to the running assembly, else null.
		public static Object Load(string path)
		{
			GameObject prefab;
			if (Engine.prefabs.TryGetValue(path, out prefab))
				return prefab;
			foreach (string ext in new[] { ".txt", ".tsv" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file))
					return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true };
		}
	}
}
