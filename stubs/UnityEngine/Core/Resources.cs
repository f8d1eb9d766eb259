// Stand-in for Unity's Resources, TextAsset and AudioClip (UnityEngine is not on this machine): assets
// are read from the "Resources" folder beside the program; a missing asset gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;

		public TextAsset(string text)
		{
			m_Text = text;
		}

		public string text
		{
			get { return m_Text; }
		}
	}

	public sealed class AudioClip : Object
	{
		internal float m_Length;

		// Seconds of sound, from the WAV header.
		public float length
		{
			get { return m_Length; }
		}
	}

	public static class Resources
	{
		// Loaded assets by file and type, so loading twice gives the same object as in Unity.
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		// The path is relative to Resources and has no extension.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			string file = Path.GetFileName(full);
			foreach (string candidate in Sorted(Directory.GetFiles(dir)))
			{
				if (Path.GetFileNameWithoutExtension(candidate) != file)
					continue;
				Object asset = LoadFile(candidate, systemTypeInstance);
				if (asset != null)
					return asset;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return (T[])LoadAll(path, typeof(T));
		}

		// Every asset of that type in the folder and its subfolders (or the one file at path).
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			if (Directory.Exists(full))
			{
				foreach (string file in Sorted(Directory.GetFiles(full, "*", SearchOption.AllDirectories)))
				{
					Object asset = LoadFile(file, systemTypeInstance);
					if (asset != null)
						found.Add(asset);
				}
			}
			else
			{
				Object asset = Load(path, systemTypeInstance);
				if (asset != null)
					found.Add(asset);
			}
			Array array = Array.CreateInstance(systemTypeInstance, found.Count);
			for (int i = 0; i < found.Count; i++)
				array.SetValue(found[i], i);
			return (Object[])array;
		}

		static string[] Sorted(string[] files)
		{
			Array.Sort(files, StringComparer.Ordinal);
			return files;
		}

		// The asset a file holds, if it is of the asked type.
		static Object LoadFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Type kind;
			if (ext == ".xml" || ext == ".txt" || ext == ".json" || ext == ".bytes" || ext == ".csv")
				kind = typeof(TextAsset);
			else if (ext == ".png" || ext == ".jpg")
				kind = type == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D);
			else if (ext == ".wav")
				kind = typeof(AudioClip);
			else
				return null;
			if (!type.IsAssignableFrom(kind))
				return null;
			string key = file + "|" + kind.Name;
			Object asset;
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue(key, out asset) && asset != null)
					return asset;
			}
			string name = Path.GetFileNameWithoutExtension(file);
			if (kind == typeof(TextAsset))
				asset = new TextAsset(File.ReadAllText(file, Encoding.UTF8));
			else if (kind == typeof(AudioClip))
				asset = new AudioClip { m_Length = WavLength(File.ReadAllBytes(file)) };
			else
			{
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(File.ReadAllBytes(file));
				texture.name = name;
				asset = texture;
				if (kind == typeof(Sprite))
					asset = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			asset.name = name;
			lock (s_Cache)
				s_Cache[key] = asset;
			return asset;
		}

		// Length of a RIFF WAV file: data bytes over bytes per second; 0 if the header is unreadable.
		static float WavLength(byte[] bytes)
		{
			if (bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF")
				return 0f;
			int byteRate = 0;
			int pos = 12;
			while (pos + 8 <= bytes.Length)
			{
				string id = Encoding.ASCII.GetString(bytes, pos, 4);
				int size = BitConverter.ToInt32(bytes, pos + 4);
				if (id == "fmt " && pos + 20 <= bytes.Length)
					byteRate = BitConverter.ToInt32(bytes, pos + 16);
				else if (id == "data")
					return byteRate > 0 ? (float)Math.Min(size, bytes.Length - pos - 8) / byteRate : 0f;
				pos += 8 + size + (size & 1);
			}
			return 0f;
		}
	}
}
