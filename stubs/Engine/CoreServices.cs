// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, keyboard, Application, PlayerPrefs, Resources and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double t, rt;
		public static float timeScale = 1f;
		/// <summary>
		/// Both clocks advance by a fixed FrameTime per EngineHost.Step, unlike Unity, which
		/// measures them. So realtimeSinceStartup is not wall-clock time here, and deltaTime is
		/// always FrameTime times timeScale.
		/// </summary>
		public static float deltaTime { get { return EngineHost.FrameTime * timeScale; } }
		public static float time { get { return (float)t; } }
		public static float realtimeSinceStartup { get { return (float)rt; } }
		public static int frameCount { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Mouse0 = 323 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
	}

	public static class Input
	{
		static Touch? touch;
		static bool mouseNext, mouseNow;

		// The touch reported from the next frame on (null = none).
		public static void SetTouch(Touch? t) { touch = t; }
		// GetKeyDown(KeyCode.Mouse0) is true during the next frame only.
		public static void PressMouse0() { mouseNext = true; }

		public static Touch[] touches { get { return touch.HasValue ? new[] { touch.Value } : new Touch[0]; } }
		public static int touchCount { get { return touch.HasValue ? 1 : 0; } }
		/// <summary>
		/// Only a Mouse0 press queued with PressMouse0 is reported, unlike Unity, which reads the
		/// real device state for every key.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 && mouseNow; }

		internal static void BeginFrame() { mouseNow = mouseNext; mouseNext = false; }
		internal static void EndFrame() { mouseNow = false; }
		internal static void Clear() { touch = null; mouseNext = mouseNow = false; }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed settable fields in this stub, unlike Unity, which reports the actual
		/// display or window size.
		/// </summary>
		public static int width = 1024, height = 768;
	}

	public enum TouchScreenKeyboardType { Default }

	public class TouchScreenKeyboard
	{
		public static TouchScreenKeyboard Last;
		public string text;
		public bool active, done;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true,
			bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			return Last = new TouchScreenKeyboard { text = text ?? "", active = true };
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public static class Application
	{
		public static SystemLanguage systemLanguage = OsLanguage();
		/// <summary>
		/// This is a fixed field here, unlike Unity, which queries the device's current network
		/// state.
		/// </summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath = Path.GetFullPath(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH"))
			? "userdata" : Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH"));

		/// <summary>
		/// No browser is opened in this stub; the URL is only recorded in EngineHost.OpenedUrls.
		/// </summary>
		public static void OpenURL(string url)
		{
			EngineHost.OpenedUrls.Add(url);
		}

		static SystemLanguage OsLanguage()
		{
			CultureInfo c = CultureInfo.CurrentUICulture;
			while (!c.Parent.Equals(CultureInfo.InvariantCulture)) c = c.Parent;
			return Enum.TryParse(c.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
		}
	}

	// Kept in memory; Save writes them to a file under Application.persistentDataPath, read back on first use.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Data
		{
			get
			{
				if (data != null && loadedFrom == FilePath) return data;
				data = new Dictionary<string, object>();
				loadedFrom = FilePath;
				if (File.Exists(loadedFrom))
					foreach (string[] p in File.ReadAllLines(loadedFrom).Select(l => l.Split('\t')).Where(p => p.Length == 3))
					{
						string v = Uri.UnescapeDataString(p[2]);
						data[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : v;
					}
				return data;
			}
		}

		static T Get<T>(string key, T defaultValue) { return Data.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Data[key] = value; }
		public static void SetString(string key, string value) { Data[key] = value ?? ""; }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { Data.Remove(key); }

		public static void DeleteAll()
		{
			Data.Clear();
			if (File.Exists(FilePath)) File.Delete(FilePath);
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Data.Select(kv => (kv.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(kv.Key)
				+ "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// A GameObject registered here becomes an asset: out of the scene (no messages, not found), active, copied by Instantiate.
		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
			if (asset is GameObject g)
			{
				g.asset = true;
				g.activeFlag = true;
				Core.Sync(g);
			}
		}

		/// <summary>
		/// Only assets added through Register can be found, unlike Unity, which loads from the
		/// project's Resources folders. A destroyed asset gives null.
		/// </summary>
		public static Object Load(string path) { return assets.TryGetValue(path, out Object a) && a ? a : null; }
		public static Object Load(string path, Type systemTypeInstance) { Object a = Load(path); return systemTypeInstance.IsInstanceOfType(a) ? a : null; }
		public static void UnloadUnusedAssets() { }
		internal static void Clear() { assets.Clear(); }
	}

	public static class Debug
	{
		// Log and LogWarning are quiet when false; errors and exceptions are always written.
		public static bool Enabled = true;
		public static void Log(object message) { if (Enabled) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { if (Enabled) Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}
}
