// The host's side of the stand-in engine: what the game's player program and the editor would do.
// It registers scenes and prefabs, loads levels, runs frames, resets the engine between runs and
// passes device input on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		public const float FrameTime = 1f / 60;

		// Told of a level that was asked for but has no scene here.
		public static Action<object> missingLevel;

		static Host() { Engine.sceneLoader = BuildScene; }

		public static void RegisterScene(int index, string name, Action build) => scenes[index] = (name, build);

		// A prefab is an asset: it leaves the world, and Instantiate makes live copies of it.
		public static void RegisterPrefab(string name, GameObject prefab)
		{
			foreach (Transform t in prefab.SelfAndDescendants()) Engine.objects.Remove(t.gameObject);
			prefab.activeSelfState = true;
			Resources.prefabs[name] = prefab;
		}

		static IEnumerable<Transform> SelfAndDescendants(this GameObject go) =>
			new[] { go.transform }.Concat(go.transform.children.SelectMany(c => c.gameObject.SelfAndDescendants()));

		public static void LoadLevel(int index) => Engine.LoadLevelNow(index);

		// The player's start: the engine opens the first scene itself, with no OnLevelWasLoaded.
		public static void LoadFirstLevel(int index = 0) => Engine.LoadLevelNow(index, false);

		static void BuildScene(object level)
		{
			var entry = level is int i ? scenes.Where(s => s.Key == i) : scenes.Where(s => s.Value.name == (string)level);
			if (!entry.Any())
			{
				Application.loadedLevel = level is int n ? n : -1;
				Application.loadedLevelName = level as string ?? "";
				missingLevel?.Invoke(level);
				return;
			}
			var scene = entry.First();
			Application.loadedLevel = scene.Key;
			Application.loadedLevelName = scene.Value.name;
			scene.Value.build();
		}

		public static void Frame(float dt = FrameTime) => Engine.Step(dt);

		// Runs frames until that much real time has passed.
		public static void Run(float seconds, float dt = FrameTime)
		{
			for (float t = 0; t < seconds - 1e-4f; t += dt) Engine.Step(dt);
		}

		public static void Reset()
		{
			Engine.Reset();
			Physics2D.Reset();
			Input.Clear();
			DG.Tweening.DOTween.Clear();
			UnifyPackage.Messenger.Cleanup();
			PreviewLabs.PlayerPrefs.Reset();
			Resources.prefabs.Clear();
			scenes.Clear();
			missingLevel = null;
			Application.quitRequested = false;
			Application.openedUrls.Clear();
			AndroidJavaObject.calls.Clear();
			Networking.NetworkManager.events.Clear();
		}

		// Presses and releases a UI item over one frame each, as a finger tap does.
		public static void Tap(tk2dUIItem item)
		{
			Press(item);
			Frame();
			Release(item);
			Frame();
		}

		public static void Press(tk2dUIItem item, Vector2? screenPosition = null) => item.Press(screenPosition ?? Vector2.zero);
		public static void Drag(tk2dUIItem item, Vector2 screenPosition) => item.Drag(screenPosition);
		public static void Release(tk2dUIItem item) => item.Release();

		// The user dragging a scrollbar's handle to a value between 0 and 1.
		public static void Scroll(tk2dUIScrollbar bar, float value) => bar.Scroll(value);

		// Keys by name ("escape") and buttons ("Jump", "Fire1"); "mouse0" is the mouse button.
		public static void KeyDown(string name) => Input.Press(name);
		public static void KeyUp(string name) => Input.Release(name);
		public static void SetAxis(string name, float value) => Input.axes[name] = value;

		// One touch on the screen for this frame (Began, Moved, Ended ...).
		public static void Touch(Vector2 position, TouchPhase phase) =>
			Input.currentTouches = new[] { new Touch { position = position, phase = phase } };
	}
}
