// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, in memory; Save writes StandIn.PlayerPrefsFile.
// File: one line per key, "type<TAB>key<TAB>value" (type i, f or s), with \\, \t, \n, \r escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		internal static string file;

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }

		// A key stored with another type reads as the default, as Unity.
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }

		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			// With no file set, Save writes nothing and values last only while the program runs,
			// unlike Unity, which saves to its own platform storage.
			if (string.IsNullOrEmpty(file))
				return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string type, text;
				if (kv.Value is int i)
				{
					type = "i";
					text = i.ToString(CultureInfo.InvariantCulture);
				}
				else if (kv.Value is float f)
				{
					type = "f";
					text = f.ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					type = "s";
					text = (string)kv.Value;
				}
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			string tmp = file + ".tmp";
			File.WriteAllText(tmp, sb.ToString());
			File.Move(tmp, file, true);
		}

		// Keys in the file replace those in memory.
		internal static void Load()
		{
			if (string.IsNullOrEmpty(file) || !File.Exists(file))
				return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				string text = Unescape(parts[2]);
				if (parts[0] == "i")
					values[key] = int.Parse(text, CultureInfo.InvariantCulture);
				else if (parts[0] == "f")
					values[key] = float.Parse(text, CultureInfo.InvariantCulture);
				else
					values[key] = text;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
