// Replacement for the PreviewLabs PlayerPrefs plug-in: values kept in memory, read from a file on
// first use and written back by Flush, one key=value a line.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static string m_path = "PlayerPrefs.txt";
		static Dictionary<string, string> m_values;

		/// <summary>
		/// The file, PlayerPrefs.txt in the working folder unless set; setting it drops the values
		/// read from the one before.
		/// </summary>
		public static string path
		{
			get => m_path;
			set { m_path = value; m_values = null; }
		}

		static Dictionary<string, string> Values => m_values ??= !File.Exists(m_path) ? new Dictionary<string, string>()
			: File.ReadLines(m_path).Where(line => line.Contains('=')).ToDictionary(line => line[..line.IndexOf('=')], line => line[(line.IndexOf('=') + 1)..]);

		/// <summary>
		/// Null when the key is absent.
		/// </summary>
		public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : null;

		public static void SetString(string key, string value) => Values[key] = value;

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;

		public static void SetInt(string key, int value) => Values[key] = value.ToString();

		public static void Flush() => File.WriteAllLines(m_path, Values.Select(pair => pair.Key + "=" + pair.Value));
	}
}
