// Stand-in for Unity's Time, Screen, Application, Input, KeyCode, Debug, PlayerPrefs, Resources,
// WWW, WWWForm and WaitForSeconds. What a player would see is written to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	/// <summary>640 x 960 pixels, App's WORKING_HEIGHT.</summary>
	public static class Screen {
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public static class Application {
		public static int targetFrameRate;

		/// <summary>The level is loaded at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		public static void OpenURL(string url) { Console.WriteLine("url " + url); }
	}

	public enum KeyCode { UpArrow, RightArrow, LeftArrow, P, Mouse0 }

	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		/// <summary>The pointer, in screen pixels.</summary>
		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		/// <summary>True during the frame after the key went down.</summary>
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		public static void Hold(KeyCode key) {
			if (held.Add(key)) pressed.Add(key);
		}

		public static void Release(KeyCode key) { held.Remove(key); }

		internal static void NextFrame() {
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void Reset() {
			held.Clear();
			pressed.Clear();
			down.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine("log " + message); }
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key) { return values.TryGetValue(key, out object value) ? (int)value : 0; }

		public static void SetInt(string key, int value) { values[key] = value; }

		public static string GetString(string key) { return values.TryGetValue(key, out object value) ? (string)value : ""; }

		public static void SetString(string key, string value) { values[key] = value; }

		internal static void DeleteAll() { values.Clear(); }
	}

	/// <summary>Prefabs come from the host; art is blank and needs no files.</summary>
	public static class Resources {
		// Frames in the frog's sprite sheet: enough for every clip of Frog.
		const int SHEET_FRAMES = 144;

		public static Object Load(string path) { return (Object)Engine.LoadPrefab(path) ?? new Texture2D(); }

		public static T[] LoadAll<T>(string path) where T : Object, new() { return Enumerable.Range(0, SHEET_FRAMES).Select(i => new T()).ToArray(); }
	}

	public class WaitForSeconds {
		internal readonly float until;

		public WaitForSeconds(float seconds) { until = Time.time + seconds; }
	}

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	/// <summary>A real HTTP POST; the client honours http_proxy. A failed request leaves error set.</summary>
	public class WWW {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string error;
		public string text;
		readonly Task request;

		public WWW(string url, WWWForm form) { request = Post(url, form); }

		async Task Post(string url, WWWForm form) {
			try {
				HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				text = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = e.Message;
			}
		}

		// A frame lasts 1/60 s of real time while the request is on its way.
		internal bool Finished() { return request.Wait(TimeSpan.FromSeconds(Engine.FRAME_TIME)); }
	}
}
