// Stand-in for Unity's PlayerPrefs (UnityEngine is not on this machine): kept in a text file
// (env var UNITY_PLAYERPREFS, else playerprefs.txt in the current directory), written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static Dictionary<string, object> s_Values;
		static string s_LoadedPath;

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, string.Empty); }

		// A key stored with another type gives the default, as in Unity.
		public static int GetInt(string key, int defaultValue)
		{
			object v = Get(key);
			return v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v = Get(key);
			return v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v = Get(key);
			return v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

		public static bool HasKey(string key)
		{
			return Get(key) != null;
		}

		public static void DeleteKey(string key)
		{
			lock (s_Lock)
			{
				Load();
				if (s_Values.Remove(key))
					Write();
			}
		}

		public static void DeleteAll()
		{
			lock (s_Lock)
			{
				Load();
				s_Values.Clear();
				Write();
			}
		}

		// Every change is already on disk.
		public static void Save()
		{
		}

		static object Get(string key)
		{
			lock (s_Lock)
			{
				Load();
				object v;
				return s_Values.TryGetValue(key, out v) ? v : null;
			}
		}

		static void Set(string key, object value)
		{
			lock (s_Lock)
			{
				Load();
				s_Values[key] = value;
				// Every Set rewrites the whole file here, whereas Unity keeps changes in memory
				// and writes them on Save or when the application quits.
				Write();
			}
		}

		static string FilePath()
		{
			// Unity keeps PlayerPrefs in a platform-specific store, such as the registry on
			// Windows or a plist on macOS; this stub instead uses a text file whose path can be
			// chosen by an environment variable.
			string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
			return string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt") : path;
		}

		// Lines of "type<TAB>key<TAB>value" with backslash escapes; read again when the path changes.
		static void Load()
		{
			string path = FilePath();
			if (s_Values != null && path == s_LoadedPath)
				return;
			s_LoadedPath = path;
			s_Values = new Dictionary<string, object>();
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				if (parts[0] == "int")
					s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "float")
					s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "string")
					s_Values[key] = value;
			}
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in s_Values)
			{
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture)
					: Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(s_LoadedPath));
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			File.WriteAllText(s_LoadedPath, sb.ToString());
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
