// Stand-in for the engine's platform side: application, screen, input, resources, logging,
// audio (silent), cameras and renderers (nothing is drawn), Android calls (recorded), the web
// request for files and the multiplayer host (loopback only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Fixed values and records stand in for platform effects. Quit, OpenURL, the cursor, GUI and
	/// Android calls only store what was asked so it can be read back, and nothing is drawn or
	/// played. Input answers from sets that Press and Release fill. EndFrame must run after each
	/// frame to clear the one-frame down and up sets, drop ended touches and turn the rest
	/// Stationary.
	/// </summary>
	public enum RuntimePlatform { WindowsPlayer, WindowsWebPlayer, Android }

	public static class Application
	{
		/// <summary>
		/// Always Android and never the editor, unlike Unity, which reports the platform it runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static bool quitRequested { get; internal set; }
		public static readonly List<string> openedUrls = new List<string>();

		public static void LoadLevel(int index) => Engine.pendingLevel = index;
		public static void LoadLevel(string name) => Engine.pendingLevel = name;
		/// <summary>
		/// Quit only sets quitRequested and OpenURL only records the URL, unlike Unity, which
		/// closes the player and opens the link.
		/// </summary>
		public static void Quit() => quitRequested = true;
		public static void OpenURL(string url) => openedUrls.Add(url);

		// A blank screen-sized picture: nothing is drawn.
		public static void CaptureScreenshot(string path)
		{
			File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
	}

	public static class Debug
	{
		public static Action<string> logger = Console.WriteLine;
		public static void Log(object message) => logger?.Invoke(message?.ToString());
		public static void LogWarning(object message) => logger?.Invoke("Warning: " + message);
		/// <summary>
		/// These do nothing, whereas Unity draws the lines in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		public static Object Load(string path) => prefabs.TryGetValue(path, out Object o) ? o : null;
	}

	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Touch[] currentTouches = new Touch[0];

		static string Key(KeyCode key) => key.ToString().ToLowerInvariant();
		public static bool GetKeyDown(KeyCode key) => down.Contains(Key(key));
		public static bool GetKeyDown(string name) => down.Contains(name);
		public static bool GetButtonDown(string name) => down.Contains(name);
		public static bool GetButtonUp(string name) => up.Contains(name);
		public static bool GetMouseButtonUp(int button) => up.Contains("mouse" + button);
		public static float GetAxisRaw(string name) => axes.TryGetValue(name, out float v) ? v : 0;
		public static Touch[] touches => currentTouches;
		public static int touchCount => currentTouches.Length;

		internal static void Press(string name) { if (held.Add(name)) down.Add(name); }
		internal static void Release(string name) { if (held.Remove(name)) up.Add(name); }

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			currentTouches = currentTouches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToArray();
		}

		internal static void Clear()
		{
			held.Clear(); down.Clear(); up.Clear(); axes.Clear();
			currentTouches = new Touch[0];
		}
	}

	public enum CursorMode { Auto }

	public static class Cursor
	{
		public static Texture2D texture { get; private set; }
		public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode mode) { texture = tex; }
	}

	public static class GUI
	{
		public static string lastText { get; private set; }
		public static void Box(Rect rect, string text) { lastText = text; }
		public static void Label(Rect rect, string text) { lastText = text; }
	}

	public class AudioClip : Object { }

	// Silent: playing only changes the state the scripts read back.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		/// <summary>
		/// Stays true until Stop or Pause because no clip ever runs out, unlike Unity, where it
		/// turns false when the clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }
		bool paused;
		public void Play() { isPlaying = true; paused = false; }
		public void Stop() { isPlaying = paused = false; }
		public void Pause() { paused = isPlaying; isPlaying = false; }
		public void UnPause() { isPlaying |= paused; paused = false; }
	}

	// Orthographic only; the view is size high and size times the screen's aspect wide.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Color backgroundColor;

		public static Camera main => Engine.Live().Where(o => o.activeInHierarchy && o.tag == "MainCamera")
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		float HalfWidth => orthographicSize * Screen.width / Screen.height;

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x + HalfWidth) / (2 * HalfWidth), (p.y - c.y + orthographicSize) / (2 * orthographicSize), p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x - HalfWidth + p.x / Screen.width * 2 * HalfWidth, c.y - orthographicSize + p.y / Screen.height * 2 * orthographicSize, p.z);
		}

		internal Bounds View => new Bounds(new Vector3(transform.position.x, transform.position.y, 0), new Vector3(2 * HalfWidth, 2 * orthographicSize, float.MaxValue));
	}

	// Nothing is drawn; the bounds are a unit box scaled with the object.
	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		bool wasVisible;

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 1));
			}
		}

		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				return enabled && gameObject.activeInHierarchy && cam != null && cam.View.Intersects(bounds);
			}
		}

		internal static void CheckVisibility()
		{
			foreach (Renderer r in Engine.Live().SelectMany(o => o.components.OfType<Renderer>()).ToList())
			{
				bool visible = r.isVisible;
				if (r.wasVisible && !visible)
					foreach (MonoBehaviour b in r.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, "OnBecameInvisible");
				r.wasVisible = visible;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		/// <summary>
		/// rect, pivot and pixelsPerUnit are ignored; only the texture is kept.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture };
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	// Reads file:// URLs at once; Dispose lets go of what was read.
	public class WWW : YieldInstruction, IDisposable
	{
		byte[] data;
		public WWW(string url) { data = File.ReadAllBytes(new Uri(url).LocalPath); }
		public void LoadImageIntoTexture(Texture2D texture) => texture.LoadPng(data);
		public void Dispose() => data = null;
	}

	// Records the calls made through the Android bridge; nothing is sent to a device.
	public class AndroidJavaObject
	{
		public static readonly List<string> calls = new List<string>();
		protected readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }
		public void Call(string method, params object[] args) => Record(method, args);
		public T Call<T>(string method, params object[] args) { Record(method, args); return Make<T>(className); }
		public T GetStatic<T>(string field) => typeof(T) == typeof(string) ? (T)(object)(className + "." + field) : Make<T>(className + "." + field);
		public T CallStatic<T>(string method, params object[] args) { Record(method, args); return Make<T>(className + "." + method); }
		void Record(string method, object[] args) => calls.Add(className + "." + method + "(" + string.Join(", ", args) + ")");
		static T Make<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.Networking
{
	using System.Net;
	using System.Net.Sockets;

	// Stand-in for the multiplayer host: a host listens on loopback and joins itself; a client connects.
	// What the network did is recorded for the host to show.
	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;
		public static readonly List<string> events = new List<string>();
		public string networkAddress = "localhost";
		public int networkPort = 7777;
		public bool isNetworkActive { get; private set; }
		TcpListener listener;
		readonly List<TcpClient> clients = new List<TcpClient>();

		void Awake() { singleton = this; }

		public void StartHost()
		{
			listener = new TcpListener(IPAddress.Loopback, networkPort);
			listener.Start();
			events.Add("host listening on " + listener.LocalEndpoint);
			StartClient();
		}

		public void StartClient()
		{
			var client = new TcpClient();
			clients.Add(client);
			// As the engine's client, a refused connection is reported, not thrown.
			try { client.Connect(networkAddress, networkPort); }
			catch (SocketException e) { events.Add($"client could not connect to {networkAddress}:{networkPort} ({e.SocketErrorCode})"); return; }
			isNetworkActive = client.Connected;
			var host = (IPEndPoint)client.Client.RemoteEndPoint;
			events.Add($"client connected to {networkAddress} ({host.Address.MapToIPv4()}:{host.Port})");
		}

		void OnDestroy()
		{
			clients.ForEach(c => c.Close());
			listener?.Stop();
		}
	}
}
