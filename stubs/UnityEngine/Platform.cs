// Stand-in for UnityEngine's platform services (the Unity engine is not here): Debug, Screen, GUI,
// Application (no browser: OpenURL prints the address) and PlayerPrefs, kept in a file in persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public static class Screen {
		/// <summary>
		/// The size is fixed here, while Unity gives the real screen size.
		/// </summary>
		public static int width => 800;
		public static int height => 600;
	}

	public class GUIStyle {
		public int fontSize;
	}

	public static class GUI {
		// The texts drawn this frame.
		public static List<string> labels = new List<string> ();

		public static void Label (Rect position, string text, GUIStyle style) {
			// Nothing is drawn; only the text is kept.
			labels.Add (text);
		}
	}

	public static class Application {
		public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory ();

		public static void OpenURL (string url) {
			Debug.Log ("Application.OpenURL " + url);
		}
	}

	public static class PlayerPrefs {
		static string file => Path.Combine (Application.persistentDataPath, "playerprefs.txt");

		static Dictionary<string, int> Load () {
			string[] lines = File.Exists (file) ? File.ReadAllLines (file) : new string[0];
			return lines.Select (l => l.Split ('=')).ToDictionary (p => p[0], p => int.Parse (p[1]));
		}

		public static int GetInt (string key, int defaultValue) {
			return Load ().TryGetValue (key, out int value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value) {
			Dictionary<string, int> prefs = Load ();
			prefs[key] = value;
			File.WriteAllLines (file, prefs.Select (p => p.Key + "=" + p.Value));
		}
	}
}
