using System;
using System.Reflection;
using UnityEngine;

// Builders shared by the level-piece and tool tests: objects as a scene would hold them.
public abstract class PieceScene : EngineTest
{
	// An object at (x, y), under parent when given; a root is made inactive so a test can fill it first.
	protected static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, string tag = null, bool root = false)
	{
		// The object is created at the origin, tagged, then possibly deactivated before it is
		// parented. An inactive root keeps its components from waking until the test calls
		// SetActive(true).
		var go = new GameObject(name);
		if (tag != null) go.tag = tag;
		if (root) go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		// The position is set after parenting and through transform.position, so x and y are world
		// coordinates even under a parent. For example, Obj("end", digs.transform, 23) sits at
		// world x 23 wherever digs is.
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	protected static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

	// The level camera "tk2dCamera", inactive, with its Camera and tk2dCamera.
	protected static GameObject Cam()
	{
		// Tagged "MainCamera" and left inactive, so a test can add more components such as Sunset
		// before the camera first runs.
		GameObject cam = Obj("tk2dCamera", tag: "MainCamera", root: true);
		Add<Camera>(cam);
		Add<tk2dCamera>(cam);
		return cam;
	}

	/// <summary>
	/// Writes a non-public instance field by reflection. GetField returns null for a wrong name, so
	/// a misspelled field fails here with a null reference rather than silently.
	/// </summary>
	protected static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

	/// <summary>
	/// Passes when the summed absolute difference of r, g and b is under 0.02; alpha is ignored.
	/// For example, red against the red/blue midpoint differs by 0.5 + 0 + 0.5 = 1 and fails.
	/// </summary>
	protected static void Near(Color expected, Color actual) =>
		Assert.True(Math.Abs(expected.r - actual.r) + Math.Abs(expected.g - actual.g) + Math.Abs(expected.b - actual.b) < 0.02f, $"{expected} vs {actual}");
}

public class PiecesTests : PieceScene
{
	/// <summary>
	/// With duration 10, five seconds after GameSetup the camera is halfway from red to blue. Three
	/// seconds of talking leave it there. After 2.5 more seconds it is at 0.75, so only the 7.5
	/// non-talking seconds count. Hill sprites under SunsetCode follow sunsetColor, and the bg
	/// sprite takes it on "Setup".
	/// </summary>
	[Fact]
	public void Sky_MovesFromColor1ToColor2HeldWhileTalking_ChildrenAndBgTakeIt()
	{
		GameObject cam = Cam();
		var sunset = Add<Sunset>(cam);
		sunset.color1 = Color.red; sunset.color2 = Color.blue; sunset.duration = 10;
		cam.SetActive(true);
		GameObject hills = Obj("hills", root: true);
		var hill = Add<tk2dSprite>(Obj("hill", hills.transform));
		Add<SunsetCode>(hills);
		GameObject bg = Obj("bg", root: true);
		var bgSprite = Add<tk2dSlicedSprite>(bg);
		Add<BgColor>(bg);
		hills.SetActive(true); bg.SetActive(true);
		// One frame lets the newly activated objects run before GameSetup is broadcast.
		Host.Frame();
		Messenger.Broadcast("GameSetup");
		Host.Run(5);
		Color half = Color.Lerp(Color.red, Color.blue, 0.5f);
		Near(half, cam.GetComponent<Camera>().backgroundColor);
		Messenger.Broadcast("StartedTalking");
		Host.Run(3);
		Near(half, cam.GetComponent<Camera>().backgroundColor);
		Messenger.Broadcast("StoppedTalking");
		Host.Run(2.5f);
		Near(Color.Lerp(Color.red, Color.blue, 0.75f), cam.GetComponent<Camera>().backgroundColor);
		Assert.Equal(sunset.sunsetColor, hill.color);
		Messenger.Broadcast("Setup");
		Assert.Equal(sunset.sunsetColor, bgSprite.color);
	}

	/// <summary>
	/// Each "Setup" flips the TimeSwitch: the first sets the camera to color1 (blue), the second to
	/// color2 (black). The background changes within the broadcast itself, while the star sprite
	/// has not reached the colour after one frame and is close to it after five seconds.
	/// </summary>
	[Fact]
	public void Sky_TimeSwitchSwapsBackgroundAtOnceAndFadesSprites()
	{
		GameObject cam = Cam();
		cam.SetActive(true);
		GameObject stars = Obj("stars", root: true);
		var star = Add<tk2dSprite>(Obj("star", stars.transform));
		var sw = Add<TimeSwitch>(stars);
		sw.color1 = Color.blue; sw.color2 = Color.black;
		stars.SetActive(true);
		Host.Frame();
		foreach (Color expected in new[] { Color.blue, Color.black })
		{
			Messenger.Broadcast("Setup");
			Assert.Equal(expected, cam.GetComponent<Camera>().backgroundColor);
			Host.Frame();
			Assert.NotEqual(expected, star.color);
			Host.Run(5);
			Near(expected, star.color);
		}
	}

	/// <summary>
	/// The bird starts hidden at y 50 with gravity off and a 60-unit patrol on each side; Sunset is
	/// added so Sunset.Instance exists for the night check. The player has a 1 by 2 box so Touch
	/// can overlap the bird.
	/// </summary>
	GameObject BirdScene(out Bird bird, out GameObject player)
	{
		GameObject cam = Cam();
		Add<Sunset>(cam);
		cam.SetActive(true);
		player = Obj("player", tag: "Player");
		Add<BoxCollider2D>(player).size = new Vector2(1, 2);
		GameObject b = Obj("bird", y: 50, root: true);
		Add<BoxCollider2D>(b);
		Add<Rigidbody2D>(b).gravityScale = 0;
		GameObject sprite = Obj("sprite", b.transform);
		Add<tk2dSprite>(sprite);
		Add<tk2dSpriteAnimator>(sprite);
		bird = Add<Bird>(b);
		bird.sprite = sprite.transform;
		bird.marker = Add<tk2dSprite>(Obj("marker", b.transform));
		bird.minX = -60; bird.maxX = 60;
		b.SetActive(true);
		return b;
	}

	/// <summary>
	/// The bird must start flying between 7 and 14.1 s, at (±48, 14) and moving inward at 12. It
	/// must turn between 60 and 61 units from the centre, with maxX 60. A shot makes it stand and
	/// fly up and outward, spin, and show its marker between 1.8 and 2.1 s. A touch hides it for
	/// about a second.
	/// </summary>
	[Fact]
	public void Bird_AppearsFliesTurns_ShotFallsSpinningWithMarker_PlayerTouchSendsItAway()
	{
		GameObject b = BirdScene(out Bird bird, out GameObject player);
		var anim = b.GetComponentInChildren<tk2dSpriteAnimator>();
		var body = b.GetComponent<Rigidbody2D>();
		while (!anim.IsPlaying("fly") && Time.time < 20) Host.Frame();
		Assert.InRange(Time.time, 7, 14.1f);
		float side = Math.Sign(b.transform.position.x);
		Assert.Equal(new Vector3(side * 48, 14, 0), b.transform.position);
		Assert.Equal(-side * 12, body.velocity.x);
		// Steps frames until the x velocity points the same way as the side it appeared on, giving
		// up after 10 s.
		for (float t = 0; t < 10 && Math.Sign(body.velocity.x) != side; t += Host.FrameTime) Host.Frame();
		Assert.Equal(side * 12, body.velocity.x);
		Assert.InRange(Math.Abs(b.transform.position.x), 60, 61);
		Host.Run(3); // back inside its bounds

		void Shoot()
		{
			// A "Bullet"-tagged trigger placed on the bird for one physics step, then destroyed so
			// it cannot hit again.
			GameObject bullet = Obj("bullet", x: b.transform.position.x, y: b.transform.position.y, tag: "Bullet");
			Add<BoxCollider2D>(bullet).isTrigger = true;
			Host.Run(0.04f); // at least one fixed step
			UnityEngine.Object.DestroyImmediate(bullet);
		}
		void Touch()
		{
			// The player is moved onto the bird and back to the origin, so the overlap lasts only
			// one short run.
			player.transform.position = b.transform.position;
			Host.Run(0.04f);
			player.transform.position = Vector3.zero;
		}
		Shoot();
		Assert.True(anim.IsPlaying("stand"));
		// After the shot the bird moves upward and away from the centre: its x velocity has the
		// same sign as its x position.
		Assert.True(body.velocity.y > 0 && Math.Sign(body.velocity.x) == Math.Sign(b.transform.position.x));
		Host.Run(1.8f);
		Assert.NotEqual(Quaternion.identity, bird.sprite.localRotation);
		Assert.False(bird.marker.gameObject.activeSelf);
		Host.Run(0.3f);
		Assert.True(bird.marker.gameObject.activeSelf);
		Touch();
		Assert.False(b.activeSelf);
		Host.Run(1.1f);
		Assert.True(b.activeSelf && anim.IsPlaying("fly"));
		Assert.Equal(12, Math.Abs(body.velocity.x));

		// At night a bird sent away does not come back.
		Sunset.Instance.night = true;
		Shoot();
		Touch();
		Host.Run(3);
		Assert.False(b.activeSelf);

		// After the game ends, even the first bird never shows.
		Host.Reset();
		b = BirdScene(out bird, out player);
		Host.Run(3);
		Messenger.Broadcast("GameOver", "dead");
		Host.Run(15);
		Assert.False(b.activeSelf);
	}

	/// <summary>
	/// The three eyes sit 100 units apart, so the player position used for one is far outside the
	/// others' ranges. Still eyes with range 10 wander within ±3.5 by ±2.5 of (0, 5) and glow red
	/// while the player is 5 away. At 20 away the glow fades, and coming back does not re-arm it
	/// until the player has been 40 away, which also snaps the eyes home. Sweeping eyes end 16 ± 2
	/// from x 100. Following eyes end between 210 and 211 with the player at 215, and dim below
	/// half alpha.
	/// </summary>
	[Fact]
	public void BeastEyes_GlowWander_SweepFollow_DarkenAndRearm()
	{
		BeastEyes Eyes(float x, BeastEyes.EyeState state, int range)
		{
			GameObject go = Obj("eyes", x: x, y: 5, root: true);
			Add<tk2dSprite>(go);
			var e = Add<BeastEyes>(go);
			go.SetActive(true);
			// The state and range are set after activation, so the component starts with its
			// defaults and the test values are in place before the first Host frame.
			e.eyeState = state;
			e.alertDist = range;
			return e;
		}
		var still = Eyes(0, BeastEyes.EyeState.Stationary, 10);
		var sweep = Eyes(100, BeastEyes.EyeState.Sweeping, 26);
		var follow = Eyes(200, BeastEyes.EyeState.Following, 20);
		var glow = still.GetComponent<tk2dSprite>();

		// Player.playerPos is a static value the eyes read; the test moves it directly rather than
		// moving a player object.
		Player.playerPos = new Vector3(5, 0, 0);
		float maxStep = 0;
		for (int i = 0; i < 120; i++)
		{
			Vector3 before = still.transform.position;
			Host.Frame();
			maxStep = Math.Max(maxStep, (still.transform.position - before).magnitude);
			Assert.InRange(still.transform.position.x, -3.5f, 3.5f);
			Assert.InRange(still.transform.position.y, 2.5f, 7.5f);
		}
		Assert.True(maxStep is > 0 and < 0.3f, "one wander loop eases 4% a frame, step " + maxStep);
		Near(Color.red, glow.color);

		Player.playerPos = new Vector3(20, 0, 0);
		Host.Run(2);
		Assert.True(glow.color.a < 0.05f);
		Player.playerPos = new Vector3(5, 0, 0);
		Host.Run(1);
		Assert.True(glow.color.a < 0.05f, "not re-armed within 30 units");
		Player.playerPos = new Vector3(40, 0, 0);
		Host.Frame();
		Assert.Equal(new Vector3(0, 5, 0), still.transform.position);
		Player.playerPos = new Vector3(5, 0, 0);
		Host.Run(1);
		Assert.True(glow.color.r > 0.9f);

		Player.playerPos = new Vector3(102, 5, 0);
		Host.Run(2.5f);
		Assert.Equal(16, Math.Abs(sweep.transform.position.x - 100), 2);

		Player.playerPos = new Vector3(215, 5, 0);
		Host.Run(3);
		Assert.InRange(follow.transform.position.x, 210, 211);
		Assert.True(follow.GetComponent<tk2dSprite>().color.a < 0.5f);
	}

	/// <summary>
	/// A single level holds many small pieces. Checks 0.05 s after activation cover set-up work:
	/// triggers, convex collider, cover sized to screenCoverWidth 130 by 60, walls 48 apart around
	/// 0, NPC facing -z. Later checks cover timed and player-driven behaviour. Moving the hero to
	/// (20, 2) past the NPC at 10 turns it to +z and makes the block solid. The near cloud drifts
	/// about 2 units in a second while the far one at 200 stays.
	/// </summary>
	[Fact]
	public void LevelPieces_EachDoesWhatItsCodeSays()
	{
		Cam().SetActive(true);
		var reg = Add<Registry>(Obj("registry"));
		reg.screenCoverWidth = 130;
		GameObject hero = Obj("kade", tag: "Player"); // the name IgnoreKade looks up
		Add<BoxCollider2D>(hero);
		Add<Rigidbody2D>(hero).gravityScale = 0;
		GameObject level = Obj("level", root: true);
		Transform l = level.transform;
		var npc = Add<NPC>(Obj("npc", l, 10));
		GameObject blk = Obj("block", l, y: -1);
		var blkCol = Add<BoxCollider>(blk);
		Add<block>(blk);
		GameObject platform = Obj("platform", l);
		var chunk = Add<BoxCollider>(Obj("chunk1", platform.transform));
		Add<BoxCollider>(Obj("chunk2", platform.transform));
		Add<OneWayPlatform>(platform);
		var near = Add<clouds>(Obj("cloud", l, 0, 5));
		var far = Add<clouds>(Obj("cloud", l, 200, 5));
		var walls = Add<Resizer>(Obj("walls", l));
		walls.walls = new[] { Obj("wall", walls.transform).transform, Obj("wall", walls.transform).transform };
		var cover = Add<tk2dSlicedSprite>(Obj("cover", l));
		cover.dimensions = new Vector2(10, 30);
		Add<spriteFillScreen>(cover.gameObject);
		GameObject rocks = Obj("rocks", l);
		var rock = Add<MeshCollider>(Obj("rock", rocks.transform));
		Add<SetConvexCollider>(rocks);
		GameObject floor = Obj("floor", l);
		Add<BoxCollider2D>(floor).size = new Vector2(10, 1);
		Add<IgnoreKade>(floor);
		GameObject gate = Obj("gate", l, 30);
		var gateCol = Add<BoxCollider2D>(gate);
		Add<Deactivator>(gate);
		GameObject help = Obj("help", l);
		Add<HelpFader>(help);
		var hit = Add<tk2dSprite>(Obj("hit", l));
		Add<HitSprite>(hit.gameObject);
		Add<crowManager>(level);
		level.SetActive(true);

		Host.Run(0.05f);
		Assert.Equal(Vector3.one, hit.scale);
		// The hero's box overlaps the floor's 10 by 1 box at the origin, yet the hero is still
		// exactly at the origin.
		Assert.Equal(Vector3.zero, hero.transform.position); // inside the floor, yet not pushed out
		Assert.True(chunk.isTrigger && chunk.CompareTag("OneWayPlatform"));
		Assert.True(blkCol.isTrigger);
		Assert.True(rock.convex);
		Assert.Equal(new Vector2(130, 60), cover.dimensions);
		Assert.Equal(48, Math.Abs(walls.walls[0].localPosition.x - walls.walls[1].localPosition.x));
		Assert.Equal(0, walls.walls[0].localPosition.x + walls.walls[1].localPosition.x);
		Assert.Equal(-1, (npc.transform.rotation * Vector3.forward).z, 3);
		Host.Run(0.07f);
		// Timeline of the hit sprite: scale 1 at 0.05 s, half scale at 0.12 s, gone by 0.22 s, and
		// re-enabling it restores white and full scale even after the test turned it red.
		Assert.Equal(new Vector3(0.5f, 0.5f, 1), hit.scale);
		Host.Run(0.1f);
		Assert.False(hit.gameObject.activeSelf);
		hit.color = Color.red;
		hit.gameObject.SetActive(true);
		Assert.True(hit.color == Color.white && hit.scale == Vector3.one);

		hero.transform.position = new Vector3(20, 2, 0);
		float nearX = near.transform.position.x;
		Host.Run(1);
		Assert.Equal(1, (npc.transform.rotation * Vector3.forward).z, 3);
		Assert.False(blkCol.isTrigger);
		Assert.Equal(nearX + 0.04f * 50, near.transform.position.x, 1);
		Assert.Equal(200, far.transform.position.x);
		// The gate's collider must be disabled as soon as the broadcast returns, with no frame in
		// between.
		Messenger.Broadcast("PlayerDead");
		Assert.False(gateCol.enabled);
		// Total time is now about 9.92 s, so the help object is still shown here and hidden after
		// 0.2 s more, near the 10 s mark.
		Host.Run(8.7f);
		Assert.True(help.activeSelf);
		Host.Run(0.2f);
		Assert.False(help.activeSelf);
	}

	/// <summary>
	/// The tile map is 40 wide, and markers run from start x 0 toward end x 23 every 5 units at y
	/// 2. That gives marker0 to marker4 at x 0 through 20; a sixth at 25 would pass 23. A dig at
	/// 5.3 is 0.3 from marker1, which counts as good and turns it green. A dig at 7.5 is 2.5 from
	/// both marker1 and marker2, so it counts as missed and marker2 stays white. Both leave holes.
	/// A dig at -5 is off the map, so it adds no hole and no count.
	/// </summary>
	[Fact]
	public void Digging_MarkersEvery5_BladeOnGroundMakesHole_GoodWithin1OfMarker()
	{
		GameObject markerPrefab = Obj("marker");
		Add<tk2dSprite>(markerPrefab);
		// Prefabs are registered by name with Host so the components under test can instantiate
		// markers and holes.
		Host.RegisterPrefab("marker", markerPrefab);
		GameObject hole = Obj("hole", tag: "hole");
		Host.RegisterPrefab("hole", hole);
		var map = Add<tk2dTileMap>(Obj("TileMap"));
		map.width = 40; map.height = 5;
		GameObject ground = Obj("ground", x: 20, y: 0.5f);
		ground.layer = LayerMask.NameToLayer("Ground");
		Add<BoxCollider>(ground).size = new Vector3(80, 1, 1);
		GameObject digs = Obj("digs", root: true);
		var markers = Add<DigMarkers>(digs);
		markers.startPoint = Obj("start", digs.transform).transform;
		markers.endPoint = Obj("end", digs.transform, 23).transform;
		markers.marker = markerPrefab.GetComponent<tk2dSprite>();
		digs.SetActive(true);
		GameObject blade = Obj("jembe", y: 3, root: true);
		Add<BoxCollider>(blade).isTrigger = true;
		Add<Rigidbody>(blade).isKinematic = true;
		var head = Add<JembeHead>(blade);
		head.markers = markers;
		head.hole = hole;
		blade.SetActive(true);
		Host.Frame();

		Assert.Equal(new Vector3(20, 2, 0), GameObject.Find("marker4").transform.position);
		Assert.Null(GameObject.Find("marker5"));
		// The blade is lifted to y 3, then lowered to 1.2 so its 1-unit box reaches the ground
		// box, whose top is at y 1. Each position is held long enough for at least one fixed step.
		void Dig(float x)
		{
			blade.transform.position = new Vector3(x, 3, 0);
			Host.Run(0.04f); // at least one fixed step
			blade.transform.position = new Vector3(x, 1.2f, 0);
			Host.Run(0.04f);
		}
		Dig(5.3f);
		Assert.Equal(1, markers.goodDigs);
		Assert.Equal(Color.green, GameObject.Find("marker1").GetComponent<tk2dSprite>().color);
		Assert.Equal(new Vector3(5.3f, 0.7f, 0), GameObject.FindGameObjectWithTag("hole").transform.position);
		Dig(7.5f);
		Assert.Equal(1, markers.missedDigs);
		Assert.Equal(Color.white, GameObject.Find("marker2").GetComponent<tk2dSprite>().color);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("hole").Length);
		Dig(-5); // beyond the tile map: no hole, no dig
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("hole").Length);
		Assert.Equal(2, markers.goodDigs + markers.missedDigs);
	}

	/// <summary>
	/// Activating the spear puts it away at once. Each throw must then show the expected x velocity
	/// and, after 0.5 s, a y velocity of about half the throw's gravity downward, within ±5%. For
	/// example, horizontal with gravity 0.5 ends between -0.275 and -0.225. After 4 more seconds
	/// off screen it is inactive and back at the origin. The four cases reuse one spear, so each
	/// throw must reset it.
	/// </summary>
	[Fact]
	public void Projectile_FliesByDirectionOrForcesWithItsGravity_PutAwayOffScreen()
	{
		Cam().SetActive(true);
		GameObject spear = Obj("spear", root: true);
		var body = Add<Rigidbody>(spear);
		body.useGravity = false;
		Add<BoxCollider>(spear);
		var throwable = Add<Projectile>(spear);
		spear.SetActive(true);
		Assert.False(spear.activeSelf);
		foreach (var (dir, facing, vx, gravity) in new[] { ("horizontal", "left", -18f, 0.5f), ("diagonal", "right", 6f, 20f), ("vertical", "left", 0f, 18f), ("forces", "", 60f, 15f) })
		{
			if (dir == "forces") throwable.Throw(2f, 1f);
			else throwable.Throw(dir, facing);
			Host.Run(0.5f);
			Assert.True(spear.activeSelf);
			Assert.Equal(vx, body.velocity.x, 3);
			Assert.InRange(body.velocity.y, -gravity * 0.55f, -gravity * 0.45f);
			Host.Run(4);
			Assert.False(spear.activeSelf);
			Assert.Equal(Vector3.zero, spear.transform.position);
		}
	}

	[Fact]
	public void Unlocks_SavedForLivingPlayerWithEggs_NestsHoldEggs()
	{
		Player hero = null;
		Registry reg = null;
		GameObject player = null;
		Nest hen = null, wild = null;
		// The builder runs when Host loads scene 4, named "hunt"; the locals are assigned inside
		// it so the test can reach the created objects afterwards.
		Host.RegisterScene(4, "hunt", () =>
		{
			reg = Add<Registry>(Obj("registry"));
			hero = Add<Player>(Obj("hero", root: true)); // only its health is read
			player = Obj("body", x: -50, tag: "Player");
			Add<BoxCollider>(player);
			Add<Rigidbody>(player).useGravity = false;
			GameObject end = Obj("end", x: 10, tag: "LevelEnd");
			Add<BoxCollider>(end).isTrigger = true;
			var unlock = Add<UnlockHuntingLevel1>(end);
			unlock.kade = hero;
			unlock.levelUnlocked = "Hunt2";
			GameObject village = Obj("village", x: 20, tag: "LevelEnd");
			Add<BoxCollider>(village).isTrigger = true;
			Add<UnlockVillage1>(village);
			// Each nest is a 3-range trigger; henNest decides the egg count checked at the end.
			Nest NestAt(float x, bool forHen)
			{
				GameObject go = Obj("nest", x: x, root: true);
				Add<BoxCollider>(go).isTrigger = true;
				var n = Add<Nest>(go);
				n.henNest = forHen;
				n.range = 3;
				go.SetActive(true);
				return n;
			}
			hen = NestAt(30, true);
			wild = NestAt(40, false);
		});
		Host.LoadLevel(4);
		// The player body starts at x -50, away from every trigger, and each visit enters a
		// trigger for one fixed step and then leaves it.
		void Visit(float x)
		{
			player.transform.position = new Vector3(x, 0, 0);
			Host.Run(0.04f); // at least one fixed step
			player.transform.position = new Vector3(-50, 0, 0);
			Host.Run(0.04f);
		}
		// The first three visits to the hunt end differ in only one condition each: no eggs, then
		// eggs with zero health, then eggs with health 6. Only the last saves Hunt2Unlocked and
		// records "hunt" as the last completed level.
		Visit(10);
		Assert.False(PreviewLabs.PlayerPrefs.GetBool("Hunt2Unlocked"), "no eggs");
		reg.eggs = 2;
		hero.health = 0;
		Visit(10);
		Assert.False(PreviewLabs.PlayerPrefs.GetBool("Hunt2Unlocked"), "dead");
		hero.health = 6;
		Visit(10);
		Assert.True(PreviewLabs.PlayerPrefs.GetBool("Hunt2Unlocked"));
		Assert.Equal("hunt", PreviewLabs.PlayerPrefs.GetString("LastCompletedLevel"));
		Visit(20);
		Assert.True(PreviewLabs.PlayerPrefs.GetBool("Village1Unlocked"));
		// The default true is passed so the assert shows the village end actually wrote false
		// rather than the key being absent.
		Assert.False(PreviewLabs.PlayerPrefs.GetBool("IsFirstGame", true));
		// The hen nest holds exactly 4 eggs and the wild nest 1 or 2; walking into the hen nest
		// disables its collider.
		Assert.Equal(4, hen.eggs);
		Assert.InRange(wild.eggs, 1, 2);
		Visit(30);
		Assert.False(hen.GetComponent<BoxCollider>().enabled);
	}
}
