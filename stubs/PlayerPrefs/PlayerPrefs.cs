// Replacement for the file-backed preferences store: typed values kept in memory, saved to a text file by Flush.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	/// <summary>
	/// Values are held in a dictionary that is loaded from PlayerPrefs.txt under persistentDataPath
	/// on first access. Setters change only memory, and Flush writes every entry to a .tmp file and
	/// then moves it over the real one. A getter returns the default when the key is missing or
	/// holds another type, so GetInt on a float key gives the default. Reset drops the dictionary
	/// so the next access reloads the file.
	/// </summary>
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, object> values;

		static string FilePath => Path.Combine(UnityEngine.Application.persistentDataPath ?? "", FileName);

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) values = Load();
				return values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteAll() => Values.Clear();

		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetFloat(string key, float value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value ?? "";
		public static void SetBool(string key, bool value) => Values[key] = value;

		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static bool GetBool(string key, bool defaultValue = false) => Get(key, defaultValue);

		static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

		// One entry per line: type letter, tab, escaped key, tab, escaped value.
		public static void Flush()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values)
			{
				string type, text;
				switch (kv.Value)
				{
					case int i: type = "i"; text = i.ToString(CultureInfo.InvariantCulture); break;
					case float f: type = "f"; text = f.ToString("R", CultureInfo.InvariantCulture); break;
					case bool b: type = "b"; text = b ? "1" : "0"; break;
					default: type = "s"; text = (string)kv.Value; break;
				}
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			string path = FilePath;
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			string tmp = path + ".tmp";
			File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
			File.Move(tmp, path, true);
		}

		internal static void Reset() => values = null;

		static Dictionary<string, object> Load()
		{
			var result = new Dictionary<string, object>();
			string path = FilePath;
			if (!File.Exists(path)) return result;
			foreach (string line in File.ReadAllText(path, Encoding.UTF8).Split('\n'))
			{
				string[] parts = line.TrimEnd('\r').Split('\t');
				if (parts.Length != 3 || parts[0].Length != 1) continue;
				string key = Unescape(parts[1]), text = Unescape(parts[2]);
				var inv = CultureInfo.InvariantCulture;
				switch (parts[0][0])
				{
					case 'i': if (int.TryParse(text, NumberStyles.Integer, inv, out int i)) result[key] = i; break;
					case 'f': if (float.TryParse(text, NumberStyles.Float, inv, out float f)) result[key] = f; break;
					case 'b': result[key] = text == "1"; break;
					case 's': result[key] = text; break;
				}
			}
			return result;
		}

		static string Escape(string s)
		{
			var sb = new StringBuilder(s.Length);
			foreach (char c in s)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '\t': sb.Append("\\t"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					default:
						// Other control characters and surrogates are written as \uXXXX so the UTF-8 file keeps them intact.
						if (c < ' ' || char.IsSurrogate(c)) sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		static string Unescape(string s)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 == s.Length) { sb.Append(c); continue; }
				char n = s[++i];
				if (n == 'u' && i + 4 < s.Length && int.TryParse(s.AsSpan(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
				{
					sb.Append((char)code);
					i += 4;
				}
				else sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
			}
			return sb.ToString();
		}
	}
}
