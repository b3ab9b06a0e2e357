using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Localization
{
	/// <summary>
	/// The game's texts by key, read from Data/Localization/&lt;Language&gt;.json (one object of
	/// key -> text); keys a language lacks, or a language without a file, fall back to English.
	/// </summary>
	public static class LocalizationManager
	{
		private static Dictionary<string, string> strings = new Dictionary<string, string>();

		public static void InitWith(SystemLanguage language)
		{
			strings = Load(SystemLanguage.English);
			if (language != SystemLanguage.English)
			{
				foreach (KeyValuePair<string, string> entry in Load(language))
				{
					strings[entry.Key] = entry.Value;
				}
			}
		}

		private static Dictionary<string, string> Load(SystemLanguage language)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Data", "Localization", language + ".json");
			if (!File.Exists(file))
			{
				return new Dictionary<string, string>();
			}
			return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
		}

		public static string getLocalizedString(string key, string fallback)
		{
			string text;
			return key != null && strings.TryGetValue(key, out text) ? text : fallback;
		}

		/// <summary>
		/// A missing key gives the key itself, so callers always get text to show.
		/// </summary>
		public static string getLocalizedString(string key)
		{
			return getLocalizedString(key, key);
		}
	}
}
