// Stand-in for the 2D sprite and UI toolkit: sprites keep their settings (nothing is drawn), UI
// items raise their events when the host presses them, the camera sizes itself from its
// resolutions, and the tile map keeps tiles and builds solid colliders for them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int SortingOrder;
	public string spriteName = "";

	public void SetSprite(string name) => spriteName = name;

	// A placeholder box of one unit, scaled.
	public Bounds GetBounds() => new Bounds(Vector3.zero, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), 0));
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(20, 20);
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	string clip;
	public tk2dBaseSprite Sprite => GetComponent<tk2dBaseSprite>();
	public void Play(string name) => clip = name;
	public bool IsPlaying(string name) => clip == name;
	public void Stop() => clip = null;
}

public struct tk2dUITouch
{
	public Vector2 position;
	public TouchPhase phase;
}

public class tk2dUIManager : MonoBehaviour
{
	public static tk2dUIManager Instance;
	public bool InputEnabled = true;
	void Awake() { Instance = this; }
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown, OnUp, OnRelease;
	public event Action<tk2dUIItem> OnDownUIItem, OnReleaseUIItem;
	public bool IsPressed { get; private set; }
	tk2dUITouch touch;
	int touchFrame;

	// Began and Moved last for the frame after the change, then the finger is stationary.
	public tk2dUITouch Touch
	{
		get
		{
			if (IsPressed && Time.frameCount > touchFrame) touch.phase = TouchPhase.Stationary;
			return touch;
		}
	}

	// A press hits the item's collider, so a switched-off collider takes none.
	public bool Accepts => isActiveAndEnabled && GetComponent<ColliderShape>() is not { enabled: false } &&
		(tk2dUIManager.Instance == null || tk2dUIManager.Instance.InputEnabled);

	void SetTouch(Vector2 position, TouchPhase phase)
	{
		touch = new tk2dUITouch { position = position, phase = phase };
		touchFrame = Time.frameCount + 1;
	}

	internal void Press(Vector2 position)
	{
		if (!Accepts || IsPressed) return;
		IsPressed = true;
		SetTouch(position, TouchPhase.Began);
		OnDown?.Invoke();
		OnDownUIItem?.Invoke(this);
	}

	internal void Drag(Vector2 position)
	{
		if (IsPressed) SetTouch(position, TouchPhase.Moved);
	}

	internal void Release()
	{
		if (!IsPressed) return;
		IsPressed = false;
		SetTouch(touch.position, TouchPhase.Ended);
		OnRelease?.Invoke();
		OnReleaseUIItem?.Invoke(this);
		OnUp?.Invoke();
	}
}

public class tk2dUIScrollbar : MonoBehaviour
{
	public event Action<tk2dUIScrollbar> OnScroll;
	public float Value;

	// The user dragging the handle to a value between 0 and 1.
	internal void Scroll(float value)
	{
		Value = Mathf.Clamp01(value);
		OnScroll?.Invoke(this);
	}
}

public class tk2dCameraSettings
{
	public float orthographicPixelsPerMeter = 20;
}

public class tk2dCamera : MonoBehaviour
{
	public static tk2dCamera Instance;
	public int nativeResolutionWidth = 960, nativeResolutionHeight = 640;
	public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();

	public Vector2 NativeResolution => new Vector2(nativeResolutionWidth, nativeResolutionHeight);
	public Vector2 TargetResolution => new Vector2(Screen.width, Screen.height);

	void Awake()
	{
		Instance = this;
		Camera cam = GetComponent<Camera>();
		if (cam != null) cam.orthographicSize = TargetResolution.y / 2 / CameraSettings.orthographicPixelsPerMeter;
	}
}

[Flags]
public enum tk2dTileFlags { None = 0, FlipX = 1 }

public class tk2dTileMap : MonoBehaviour
{
	public int width = 128, height = 15, layerCount = 2;
	public Vector2 tileSize = new Vector2(1, 1);
	int[,,] tiles;
	tk2dTileFlags[,,] flags;
	GameObject colliders;

	int[,,] Tiles
	{
		get
		{
			if (tiles == null)
			{
				tiles = new int[layerCount, width, height];
				flags = new tk2dTileFlags[layerCount, width, height];
				for (int l = 0; l < layerCount; l++)
					for (int x = 0; x < width; x++)
						for (int y = 0; y < height; y++) tiles[l, x, y] = -1;
			}
			return tiles;
		}
	}

	bool Inside(int x, int y, int layer) => x >= 0 && y >= 0 && x < width && y < height && layer >= 0 && layer < layerCount;

	public int GetTile(int x, int y, int layer) => Inside(x, y, layer) ? Tiles[layer, x, y] : -1;

	public void SetTile(int x, int y, int layer, int tile)
	{
		if (Inside(x, y, layer)) Tiles[layer, x, y] = tile;
	}

	public void SetTileFlags(int x, int y, int layer, tk2dTileFlags flag)
	{
		if (Inside(x, y, layer)) { _ = Tiles; flags[layer, x, y] = flag; }
	}

	// The lower left corner of the tile in world space.
	public Vector3 GetTilePosition(int x, int y) => transform.position + new Vector3(x * tileSize.x, y * tileSize.y, 0);

	public bool GetTileAtPosition(Vector3 position, out int x, out int y)
	{
		Vector3 local = position - transform.position;
		x = (int)Math.Floor(local.x / tileSize.x);
		y = (int)Math.Floor(local.y / tileSize.y);
		return x >= 0 && y >= 0 && x < width && y < height;
	}

	// One solid box for each run of filled tiles in a row, on the map's layer.
	public void Build()
	{
		if (colliders != null) Destroy(colliders);
		colliders = new GameObject("Colliders") { layer = gameObject.layer };
		colliders.transform.parent = transform;
		colliders.transform.localPosition = Vector3.zero;
		for (int l = 0; l < layerCount; l++)
		{
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					if (GetTile(x, y, l) < 0) continue;
					int start = x;
					while (x + 1 < width && GetTile(x + 1, y, l) >= 0) x++;
					var box = colliders.AddComponent<BoxCollider2D>();
					box.size = new Vector2((x - start + 1) * tileSize.x, tileSize.y);
					box.offset = new Vector2((start + x + 1) * tileSize.x / 2, (y + 0.5f) * tileSize.y);
				}
			}
		}
	}
}
