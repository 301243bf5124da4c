// Stand-in for the engine's runtime: the object list, messages by name, Invoke, coroutines,
// the frame loop and level loading. Driven by the host (see Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the frames the host asks for. Each Step sends the Start, FixedUpdate, Update,
	/// LateUpdate, OnGUI and OnPostRender messages by name, runs due Invokes, coroutines and
	/// tweens, destroys what is due, and then loads any pending level. Objects, invokes and
	/// coroutines live in static lists shared across scene loads, and Reset clears them and the
	/// clock.
	/// </summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad => time - Engine.levelLoadTime;
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeTime;
		internal bool endOfFrame;
		internal Coroutine waitFor;
		internal bool done;
	}

	internal class Invocation
	{
		public MonoBehaviour owner;
		public string method;
		public float due, repeat;
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float due)> pendingDestroy = new List<(Object, float)>();
		static readonly HashSet<GameObject> keptOnLoad = new HashSet<GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		internal static float levelLoadTime;
		static float fixedAccumulator;
		internal static object pendingLevel;
		internal static Action<object> sceneLoader;

		internal static IEnumerable<GameObject> Live() => objects.Where(o => !o.destroyed).ToList();
		internal static IEnumerable<GameObject> Roots() => Live().Where(o => o.transform.parent == null);

		internal static IEnumerable<MonoBehaviour> ActiveBehaviours() =>
			Live().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>().ToList())
				.Where(b => !b.destroyed && b.enabled).ToList();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			methodCache[(type, name)] = found;
			return found;
		}

		// Calls a message method by name at any access level, passing the argument when it takes one.
		internal static object Call(Component target, string name, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return null;
			int n = m.GetParameters().Length;
			try
			{
				return m.Invoke(target, n == 0 ? null : args.Take(n).ToArray());
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static void SendMessage(Component target, string name, params object[] args)
		{
			if (target is MonoBehaviour) Call(target, name, args);
		}

		internal static void Awaken(Component c)
		{
			if (!(c is Behaviour b) || b.awoken) return;
			b.awoken = true;
			SendMessage(b, "Awake");
			if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) SendMessage(b, "OnEnable");
		}

		// After an object's active state or parent changes: activates or deactivates the objects
		// below it whose state changed, marking them all before any message is sent.
		internal static void RefreshActivation(GameObject root)
		{
			var changed = new List<GameObject>();
			Collect(root.transform, changed);
			foreach (GameObject o in changed) o.wasActive = o.activeInHierarchy;
			foreach (GameObject o in changed)
			{
				foreach (Component c in o.components.ToList())
				{
					if (c.destroyed || !(c is Behaviour b)) continue;
					if (o.wasActive)
					{
						if (!b.awoken) Awaken(b);
						else if (b.enabled) SendMessage(b, "OnEnable");
					}
					else if (b.awoken && b.enabled)
					{
						SendMessage(b, "OnDisable");
						coroutines.RemoveAll(r => r.owner == b);
					}
				}
			}
		}

		static void Collect(Transform t, List<GameObject> changed)
		{
			if (t.gameObject.activeInHierarchy != t.gameObject.wasActive) changed.Add(t.gameObject);
			foreach (Transform child in t.children.ToList()) Collect(child, changed);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			c.endOfFrame = false;
			if (!c.routine.MoveNext())
			{
				c.done = true;
				coroutines.Remove(c);
				return;
			}
			object y = c.routine.Current;
			// A yield of null or of any other value gives a resume time of 0, so the coroutine
			// goes on at the next RunCoroutines(false), which runs after Update within a Step. A
			// coroutine started in Start or Update that yields null therefore resumes in that same
			// frame, whereas Unity resumes it only in the next one.
			c.resumeTime = y is WaitForSeconds w ? Time.time + w.seconds : 0;
			c.endOfFrame = y is WaitForEndOfFrame;
			c.waitFor = y as Coroutine;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || !coroutines.Contains(c) || c.endOfFrame != endOfFrame) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
				if (Time.time < c.resumeTime || (c.waitFor != null && !c.waitFor.done)) continue;
				Advance(c);
			}
		}

		static void RunInvokes()
		{
			invokes.RemoveAll(i => i.owner.destroyed);
			foreach (Invocation i in invokes.OrderBy(i => i.due).ToList())
			{
				if (!invokes.Contains(i) || i.due > Time.time) continue;
				if (i.repeat >= 0) i.due += Math.Max(i.repeat, 0.0001f);
				else invokes.Remove(i);
				Call(i.owner, i.method);
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj is null || obj.destroyed) return;
			pendingDestroy.Add((obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				bool wasActive = go.activeInHierarchy;
				foreach (Component c in go.components.ToList()) DestroyComponent(c, wasActive);
				go.destroyed = true;
				go.transform.parent?.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is Behaviour b && b.awoken)
			{
				if (active && b.enabled) SendMessage(b, "OnDisable");
				SendMessage(b, "OnDestroy");
			}
			c.destroyed = true;
			invokes.RemoveAll(i => i.owner == c);
			coroutines.RemoveAll(r => r.owner == c);
		}

		internal static void KeepOnLoad(Object obj)
		{
			GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
			if (go != null) keptOnLoad.Add(go.transform.root().gameObject);
		}

		static Transform root(this Transform t) => t.parent == null ? t : t.parent.root();

		// Copies a hierarchy with its components' field values; references inside the copy point at the copies.
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform))
				{
					CopyFields(from, (Component)pair.Value, map);
					if (pair.Value is Behaviour b) b.awoken = b.started = false;
				}
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			foreach (GameObject o in map.Values.OfType<GameObject>()) o.wasActive = false;
			RefreshActivation(copy);
			return original is Component ? map[original] : copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.activeSelfState = source.activeSelfState;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null) { parent.children.Add(copy.transform); SetParentRaw(copy.transform, parent); }
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static readonly FieldInfo parentField = typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic);
		static void SetParentRaw(Transform t, Transform parent) => parentField.SetValue(t, parent);

		/// <summary>
		/// Copies every instance field, private and unserialized ones included, whereas Unity's
		/// Instantiate copies only serialized fields. Delegate fields become null in the copy.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object copy)) return copy;
			if (value is Array a && a.GetType().GetElementType().IsSubclassOf(typeof(Object)))
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			if (value is Delegate) return null;
			return value;
		}

		// One frame of dt seconds of real time.
		internal static void Step(float dt)
		{
			Time.unscaledDeltaTime = dt;
			Time.realtimeSinceStartup += dt;
			float scaled = dt * Time.timeScale;
			Time.frameCount++;
			RunStarts();

			fixedAccumulator += scaled;
			float frameStart = Time.time;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.time += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour b in ActiveBehaviours()) if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Time.time = frameStart + scaled;
			Time.deltaTime = scaled;

			foreach (MonoBehaviour b in ActiveBehaviours())
			{
				if (b.destroyed || !b.isActiveAndEnabled) continue;
				if (!b.started) { b.started = true; Call(b, "Start"); }
				if (!b.destroyed && b.isActiveAndEnabled) Call(b, "Update");
			}
			RunInvokes();
			RunCoroutines(false);
			DG.Tweening.DOTween.Update(scaled, dt);
			foreach (MonoBehaviour b in ActiveBehaviours()) if (b.isActiveAndEnabled && b.started) Call(b, "LateUpdate");
			foreach (MonoBehaviour b in ActiveBehaviours()) if (b.isActiveAndEnabled) Call(b, "OnGUI");
			foreach (Camera cam in Live().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Camera>()).ToList())
				foreach (MonoBehaviour b in cam.gameObject.components.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToList())
					Call(b, "OnPostRender");
			RunCoroutines(true);
			Renderer.CheckVisibility();
			foreach (var d in pendingDestroy.Where(d => d.due <= Time.time).ToList())
			{
				pendingDestroy.Remove(d);
				DestroyNow(d.obj);
			}
			Input.EndFrame();
			if (pendingLevel != null)
			{
				object level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var waiting = ActiveBehaviours().Where(b => !b.started).ToList();
				if (waiting.Count == 0) return;
				foreach (MonoBehaviour b in waiting)
				{
					if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
					b.started = true;
					Call(b, "Start");
				}
			}
		}

		internal static void LoadLevelNow(object level, bool sendLoaded = true)
		{
			foreach (GameObject root in Roots().Where(r => !keptOnLoad.Contains(r)).ToList()) DestroyNow(root);
			pendingDestroy.Clear();
			levelLoadTime = Time.time;
			sceneLoader?.Invoke(level);
			if (sendLoaded) foreach (MonoBehaviour b in ActiveBehaviours()) Call(b, "OnLevelWasLoaded", Application.loadedLevel);
		}

		internal static void Reset()
		{
			foreach (GameObject o in objects.ToList()) o.destroyed = true;
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			keptOnLoad.Clear();
			pendingLevel = null;
			fixedAccumulator = 0;
			levelLoadTime = 0;
			Time.time = 0;
			Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Time.deltaTime = 0;
		}
	}
}
