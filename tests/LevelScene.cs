/*
 * Builds a whole playable level from code, wires each reference its components need and hands it
 * to the host as a loadable scene. The constructor fills the holder in a set order: the pooled
 * prefabs, Registry and Sounds, the tile floor, the UI root with pads and HUD, the player, then
 * the level camera with its panels and the components that read them. Register gives the host a
 * callback that builds the level, runs the caller's setup, then Activate; Load registers it as
 * index 1, loads it and returns the instance from Current, which the constructor set. Set and Get
 * reach fields by name for tests.
 */
using System;
using System.Reflection;
using UnityEngine;

// A playable level as its scene would hold it: the player "kade", the pads and HUD under the UI
// root "UICamera", the level camera "tk2dCamera" with its panels, the "TileMap" floor, Registry,
// Sounds, tk2dUIManager, MessengerHelper and the prefabs the pools load by name. Everything is
// built under one inactive holder; Activate switches it on at once (as a scene load does) and
// then makes each object a root again.
public sealed class LevelScene
{
	/// <summary>
	/// FloorTop is 3 * 2.4 = 7.2, the top of the third filled row.
	/// </summary>
	public const float Tile = 2.4f, FloorTop = 3 * Tile; // map at x 2.4, rows 0-2 filled
	/// <summary>
	/// The last level built; Load reads it because the instance is made inside the host's scene
	/// callback.
	/// </summary>
	public static LevelScene Current;

	/// <summary>
	/// scene is the inactive holder and is destroyed by Activate; the other objects stay as roots.
	/// </summary>
	public readonly GameObject scene, kade, cam, ui, map;
	public Player player; public Rigidbody2D body; public tk2dSpriteAnimator anim; public Trajectory trajectory;
	public Registry registry; public Sounds sounds;
	public tk2dTileMap tiles;
	public Camera camera; public PauseMenu pauseMenu; public EggHolder holder; public StatusBar statusBar;
	public SmoothFollow2D follow; public EnemyArrow enemyArrow;
	public tk2dSlicedSprite screenFader; public LoadScreen loadScreen; public GameTips gameTips;
	public DeathScreen deathScreen; public InGamePauseMenu pausePanel; public OptionsMenu options; public QuitMenu quit;
	public DirectionPad dPad; public tk2dJoystick jumpPad, shootPad; public tk2dUIItem btWeapon;
	public WeaponButton weaponButton; public HealthBar healthBar; public EggCounter eggCounter; public EggSign eggSign;
	public PauseButton pauseButton; public Timer timer;

	/// <summary>
	/// crackers above 0 also registers the cracker prefabs and turns on the cracker pool; showTips
	/// goes to the load screen.
	/// </summary>
	public LevelScene(int crackers = 0, bool showTips = false)
	{
		Current = this;
		// Made only when none exists and outside the holder, so later loads reuse it.
		if (GameObject.Find("MessengerHelper") == null) new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
		scene = new GameObject("scene");
		// The holder is switched off before anything goes under it, so no component on it runs
		// Awake or OnEnable until Activate, when all references are set.
		scene.SetActive(false);
		RegisterPrefabs(crackers > 0);

		registry = Add<Registry>("Registry");
		registry.crackers = crackers;
		sounds = Add<Sounds>("Sounds");
		// Each public AudioSource field of Sounds gets its own source on the same object.
		foreach (FieldInfo f in typeof(Sounds).GetFields())
			if (f.FieldType == typeof(AudioSource)) f.SetValue(sounds, sounds.gameObject.AddComponent<AudioSource>());
		Add<tk2dUIManager>("tk2dUIManager");

		map = Add("TileMap", Tile, 0);
		map.layer = LayerMask.NameToLayer("Ground");
		tiles = map.AddComponent<tk2dTileMap>();
		tiles.width = 60; tiles.tileSize = new Vector2(Tile, Tile);
		// 60 columns by 3 rows of 2.4: 144 units wide and 7.2 high; from x 2.4 the map reaches x
		// 146.4.
		for (int x = 0; x < tiles.width; x++) for (int y = 0; y < 3; y++) tiles.SetTile(x, y, 0, 0);
		tiles.Build();

		// UI root with the pads and the HUD; it follows the level camera.
		ui = Add("UICamera", 24, 15);
		// orthographicSize 16 shows 32 units of height; on a 640 px high screen that is 20 px a
		// unit, the factor ScreenOf uses.
		ui.AddComponent<Camera>().orthographicSize = 16;
		ui.AddComponent<UICamera>();
		GameObject d = Item("dPad", ui, -18, -11, 8, 4);
		Add("sprite", 0, 0, d).AddComponent<tk2dSprite>();
		dPad = d.AddComponent<DirectionPad>();
		dPad.btLeft = Add("left", -2, 0, d).AddComponent<tk2dSprite>();
		dPad.btRight = Add("right", 2, 0, d).AddComponent<tk2dSprite>();
		// Both pads are 4 by 4 at y -11, the jump pad at x 14 and the shoot pad at 19; only the
		// shoot pad tracks the finger.
		jumpPad = Joystick("jumpJoystick", 14, false);
		shootPad = Joystick("shootJoystick", 19, true);
		GameObject w = Item("btWeapon", ui, 19, -5, 3, 3);
		Add("sprite", 0, 0, w).AddComponent<tk2dSprite>();
		Add("count", 0, -1, w).AddComponent<tk2dTextMesh>();
		weaponButton = w.AddComponent<WeaponButton>();
		w.AddComponent<WeaponCount>();
		btWeapon = w.GetComponent<tk2dUIItem>();
		healthBar = Add<HealthBar>("healthBar", -18, 13, ui);
		healthBar.gameObject.AddComponent<tk2dClippedSprite>();
		GameObject e = Add("eggCounter", 18, 13, ui);
		Add("icon", 0, 0, e).AddComponent<tk2dSprite>();
		Add("count", 1.5f, 0, e).AddComponent<tk2dTextMesh>();
		eggCounter = e.AddComponent<EggCounter>();
		eggSign = e.AddComponent<EggSign>();
		GameObject p = Item("pauseButton", ui, 22, 13, 2, 2);
		p.AddComponent<tk2dSprite>();
		pauseButton = p.AddComponent<PauseButton>();
		timer = Add<tk2dTextMesh>("timer", 0, 13, ui).gameObject.AddComponent<Timer>();
		// Counts up unless a level's setup turns the countdown on.
		timer.countDown = false;

		// The player: box body, feet circle, the sprite with its dash hit box, ground checks, aim dots.
		kade = Add("kade", 20, FloorTop + 2);
		kade.tag = "Player";
		body = kade.AddComponent<Rigidbody2D>();
		body.isKinematic = true;
		body.gravityScale = 10;
		var box = kade.AddComponent<BoxCollider2D>();
		// The 2.5 high box with offset 0.75 spans 0.5 below to 2.0 above the centre.
		box.size = new Vector2(2, 2.5f); box.offset = new Vector2(0, 0.75f);
		Add("feet", 0, -1.3f, kade).AddComponent<CircleCollider2D>().radius = 0.7f;
		GameObject s = Add("sprite", 0, 0, kade);
		s.AddComponent<tk2dSprite>();
		anim = s.AddComponent<tk2dSpriteAnimator>();
		var hit = s.AddComponent<BoxCollider2D>();
		hit.isTrigger = true; hit.size = new Vector2(3, 4);
		player = kade.AddComponent<Player>();
		// Ground checks at -2.05 sit 0.05 under the feet circle's bottom.
		player.leftCheck = Add("leftCheck", -0.8f, -2.05f, kade).transform;
		player.midCheck = Add("midCheck", 0, -2.05f, kade).transform;
		player.rightCheck = Add("rightCheck", 0.8f, -2.05f, kade).transform;
		trajectory = Add<Trajectory>("Trajectory", 0, 0, kade);
		var dot = Prefab("dot");
		dot.AddComponent<tk2dSprite>(); dot.AddComponent<MeshRenderer>();
		// The dot is both registered as the "Dot" prefab and handed to the trajectory.
		Host.RegisterPrefab("Dot", dot);
		trajectory.dot = dot.transform;

		// The level camera with its panels.
		cam = Add("tk2dCamera", 24, 15);
		// z -10 puts the camera in front of the sprites at z 0.
		cam.transform.position = new Vector3(24, 15, -10);
		cam.tag = "MainCamera";
		camera = cam.AddComponent<Camera>();
		cam.AddComponent<tk2dCamera>();
		// A black fader, switched off until a fade.
		screenFader = Add<tk2dSlicedSprite>("ScreenFader", 0, 0, cam);
		screenFader.color = Color.black;
		screenFader.gameObject.SetActive(false);
		GameObject l = Add("LoadScreen", 0, 0, cam);
		loadScreen = l.AddComponent<LoadScreen>();
		loadScreen.bg = Add<tk2dSlicedSprite>("bg", 0, 0, l);
		loadScreen.icon = Add<tk2dSprite>("icon", 0, 2, l);
		loadScreen.text = Add<tk2dTextMesh>("text", 0, -2, l);
		GameObject g = Add("GameTips", 0, 0, l);
		g.SetActive(false);
		gameTips = g.AddComponent<GameTips>();
		gameTips.titleText = Add<tk2dTextMesh>("title", 0, 4, g);
		gameTips.tipText = Add<tk2dTextMesh>("tip", 0, -4, g);
		gameTips.tipImage = Add<tk2dSprite>("image", 0, 0, g);
		// These fields are private, so they are set by name.
		Set(loadScreen, "gameTips", gameTips);
		Set(loadScreen, "showTips", showTips);
		GameObject ds = Add("DeathScreen", 0, 0, cam);
		ds.SetActive(false);
		ds.AddComponent<tk2dSlicedSprite>();
		deathScreen = ds.AddComponent<DeathScreen>();
		deathScreen.title = Add<tk2dTextMesh>("title", 0, 5, ds);
		deathScreen.btRetry = Button("btRetry", ds, -6, -5);
		deathScreen.btMenu = Button("btMenu", ds, 6, -5);
		GameObject pp = Add("InGamePauseMenu", 0, 0, cam);
		pp.SetActive(false);
		pausePanel = pp.AddComponent<InGamePauseMenu>();
		// Each public tk2dTextMesh field of the pause menu gets a child named after the field.
		foreach (FieldInfo f in typeof(InGamePauseMenu).GetFields())
			if (f.FieldType == typeof(tk2dTextMesh)) f.SetValue(pausePanel, Add<tk2dTextMesh>(f.Name, 0, 0, pp));
		pausePanel.btResume = Button("btResume", pp, 0, 2);
		pausePanel.btRetry = Button("btRetry", pp, 0, -1);
		pausePanel.btOptions = Button("btOptions", pp, 0, -4);
		pausePanel.btQuit = Button("btQuit", pp, 0, -7);
		pausePanel.timer = timer;
		var arrow = Add("arrow", 0, 0, cam);
		// The options and quit panels sit at x -60 and -120, outside the camera's view around x
		// 24.
		GameObject o = Add("OptionsMenu", -60, 20);
		options = o.AddComponent<OptionsMenu>();
		options.menu = pausePanel;
		options.btBack = Button("btBack", o, 0, -6);
		GameObject q = Add("QuitMenu", -120, 20);
		quit = q.AddComponent<QuitMenu>();
		quit.menu = pausePanel;
		quit.btYes = Button("btYes", q, -4, -4);
		quit.btNo = Button("btNo", q, 4, -4);
		quit.titleText = Add<tk2dTextMesh>("title", 0, 6, q);
		quit.labelText = Add<tk2dTextMesh>("label", 0, 2, q);
		pausePanel.optionsTransform = o.transform;
		pausePanel.quitTransform = q.transform;

		// These components share the camera object and read the panels and HUD built above.
		pauseMenu = cam.AddComponent<PauseMenu>();
		pauseMenu.screenFader = screenFader; pauseMenu.pauseMenu = pausePanel;
		pauseMenu.loadScreen = loadScreen; pauseMenu.deathScreen = deathScreen;
		holder = cam.AddComponent<EggHolder>();
		// All four pools are on; the cracker pool only when crackers were asked for.
		holder.holdEggs = holder.holdFeathers = holder.holdBullets = holder.holdFragments = true;
		holder.holdCrackers = crackers > 0;
		statusBar = cam.AddComponent<StatusBar>();
		statusBar.healthBar = healthBar; statusBar.eggCounter = eggCounter; statusBar.dPad = dPad;
		statusBar.shootPad = shootPad; statusBar.jumpPad = jumpPad; statusBar.pauseBtn = pauseButton;
		statusBar.btWeapon = weaponButton; statusBar.timer = timer;
		follow = cam.AddComponent<SmoothFollow2D>();
		follow.defaultY = 15;
		enemyArrow = cam.AddComponent<EnemyArrow>();
		enemyArrow.arrow = arrow.transform;
		statusBar.enemyArrow = enemyArrow;
	}

	static void RegisterPrefabs(bool crackers)
	{
		// Three separate objects, registered as HitSprite-1 to HitSprite-3.
		for (int i = 1; i <= 3; i++)
		{
			var h = Prefab("HitSprite");
			h.AddComponent<tk2dSprite>(); h.AddComponent<HitSprite>();
			Host.RegisterPrefab("HitSprite-" + i, h);
		}
		var egg = Prefab("Egg", "Egg");
		egg.AddComponent<Rigidbody2D>().gravityScale = 5;
		egg.AddComponent<CircleCollider2D>();
		// A solid circle for the body plus a trigger box.
		egg.AddComponent<BoxCollider2D>().isTrigger = true;
		egg.AddComponent<EggCode>();
		Host.RegisterPrefab("Egg", egg);
		var feather = Prefab("Feather");
		feather.AddComponent<Rigidbody2D>();
		feather.AddComponent<BoxCollider2D>().isTrigger = true;
		feather.AddComponent<tk2dSprite>(); feather.AddComponent<FeatherCode>();
		Host.RegisterPrefab("Feather", feather);
		var bullet = Prefab("Bullet", "Bullet");
		// Bullets are kinematic 0.5 square triggers.
		bullet.AddComponent<Rigidbody2D>().isKinematic = true;
		var bc = bullet.AddComponent<BoxCollider2D>();
		bc.isTrigger = true; bc.size = new Vector2(0.5f, 0.5f);
		bullet.AddComponent<MeshRenderer>(); bullet.AddComponent<BulletCode>();
		Host.RegisterPrefab("Bullet", bullet);
		var frag = Prefab("BulletFragment");
		frag.AddComponent<Rigidbody2D>(); frag.AddComponent<BulletFragment>();
		Host.RegisterPrefab("BulletFragment", frag);
		var sprite = Prefab("EggSprite");
		sprite.AddComponent<tk2dSprite>();
		Host.RegisterPrefab("EggSprite", sprite);
		// Without crackers neither Blast nor Firecracker is registered.
		if (!crackers) return;
		var blast = Prefab("Blast");
		blast.AddComponent<tk2dSprite>(); blast.AddComponent<tk2dSpriteAnimator>();
		Host.RegisterPrefab("Blast", blast);
		var fc = Prefab("Firecracker");
		fc.AddComponent<Rigidbody2D>().isKinematic = true;
		fc.AddComponent<CircleCollider2D>().radius = 0.3f;
		// The second circle is a trigger handed to the Firecracker.
		var trigger = fc.AddComponent<CircleCollider2D>();
		trigger.isTrigger = true;
		var sp = new GameObject("sprite");
		sp.transform.parent = fc.transform;
		sp.AddComponent<tk2dSprite>();
		fc.AddComponent<Firecracker>().trigger = trigger;
		Host.RegisterPrefab("Firecracker", fc);
	}

	// Prefabs are built switched off so nothing wakes before Instantiate.
	static GameObject Prefab(string name, string tag = "Untagged")
	{
		// Prefabs are not under the holder, so Activate neither wakes nor removes them.
		var go = new GameObject(name) { tag = tag };
		go.SetActive(false);
		return go;
	}

	// An object under the holder (or under parent), at a local position.
	public GameObject Add(string name, float x = 0, float y = 0, GameObject parent = null)
	{
		var go = new GameObject(name);
		// The holder sits at the origin, so a top-level object's local position is also its world
		// position.
		go.transform.parent = (parent ?? scene).transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public T Add<T>(string name, float x = 0, float y = 0, GameObject parent = null) where T : Component =>
		Add(name, x, y, parent).AddComponent<T>();

	GameObject Item(string name, GameObject parent, float x, float y, float w, float h)
	{
		GameObject go = Add(name, x, y, parent);
		// A UI item: a box collider of w by h plus the tk2dUIItem that takes taps.
		go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		go.AddComponent<tk2dUIItem>();
		return go;
	}

	tk2dUIItem Button(string name, GameObject parent, float x, float y)
	{
		GameObject go = Item(name, parent, x, y, 4, 2);
		Add<tk2dTextMesh>("text", 0, 0, go);
		return go.GetComponent<tk2dUIItem>();
	}

	tk2dJoystick Joystick(string name, float x, bool trackFinger)
	{
		GameObject go = Item(name, ui, x, -11, 4, 4);
		Add<tk2dSprite>("sprite", 0, 0, go);
		var j = go.AddComponent<tk2dJoystick>();
		// Down and up names come from the object's name, for example shootJoystickDown.
		j.trackFinger = trackFinger; j.btDown = name + "Down"; j.btUp = name + "Up";
		return j;
	}

	/// <summary>
	/// GetField returns null for an unknown name, giving a NullReferenceException here; with these
	/// flags a private field declared on a base class is not found.
	/// </summary>
	public static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

	public static T Get<T>(object target, string field) =>
		(T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

	// Switches the whole scene on at once, then makes each object a root as in the scene file.
	// The pooled shots pass through the player, as the layer settings of the game have them do.
	public void Activate()
	{
		// Every object under the holder wakes in this one step.
		scene.SetActive(true);
		foreach (Transform t in scene.transform) t.parent = null;
		// The holder is empty by now and is removed.
		UnityEngine.Object.DestroyImmediate(scene);
		// A pool left null counts as empty; each shot's colliders then stop colliding with each of
		// the player's.
		foreach (string pool in new[] { "bullets", "crackers" })
			foreach (Component shot in Get<Component[]>(holder, pool) ?? new Component[0])
				foreach (Collider2D c in shot.GetComponentsInChildren<Collider2D>())
					foreach (Collider2D k in kade.GetComponentsInChildren<Collider2D>())
						Physics2D.IgnoreCollision(c, k);
	}

	// Registers the level as scene index (setup adds objects before activation).
	public static void Register(int index = 1, string name = "TestLevel", Action<LevelScene> setup = null, int crackers = 0, bool showTips = false) =>
		Host.RegisterScene(index, name, () =>
		{
			// setup runs between construction and Activate, so whatever it adds wakes with the
			// rest.
			var level = new LevelScene(crackers, showTips);
			setup?.Invoke(level);
			level.Activate();
		});

	// Registers and loads the level; PauseMenu starts it 0.3 s later (Host.Run(0.4f)).
	public static LevelScene Load(Action<LevelScene> setup = null, int crackers = 0, bool showTips = false, string name = "TestLevel")
	{
		// The level is always registered and loaded as index 1.
		Register(1, name, setup, crackers, showTips);
		Host.LoadLevel(1);
		return Current;
	}

	// Screen position of a UI item's centre plus an offset in units, for Host.Press/Drag.
	public Vector2 ScreenOf(Component item, float dx = 0, float dy = 0)
	{
		Vector3 p = item.transform.position, c = ui.transform.position;
		// At 20 px a unit from the screen centre: dPad at (-18, -11) under the UI root on a
		// 960x640 screen gives -18 * 20 + 480 = 120 and -11 * 20 + 320 = 100.
		return new Vector2((p.x + dx - c.x) * 20 + Screen.width / 2f, (p.y + dy - c.y) * 20 + Screen.height / 2f);
	}

	// What a level controller does on "GameInit": show the HUD and the pads.
	public void ShowControls()
	{
		// The HUD and pads are shown, and reactive is set after both.
		statusBar.ShowStatus();
		statusBar.ShowControls();
		statusBar.reactive = true;
	}
}
