// Stand-in for Unity's PlayerPrefs: int and float keys in memory, written by Save to the save file that the host
// names (one "key<TAB>i|f<TAB>value" line each) and read back from it at start.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		internal static void Open(string path)
		{
			file = path;
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(l => l.Length == 3))
				values[line[0]] = line[1] == "i" ? int.Parse(line[2], CultureInfo.InvariantCulture) : (object)float.Parse(line[2], CultureInfo.InvariantCulture);
		}

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
		public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : "f") + "\t" + ((System.IFormattable)p.Value).ToString(null, CultureInfo.InvariantCulture)));
		}
	}
}
