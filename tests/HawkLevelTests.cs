/*
 * Plays the hawk level's controller from the meeting with the farmer through the fight to the shop
 * talk and the credits, and checks the hawk's own moves. Each test calls Start or Fight, which
 * load a LevelScene whose setup runs Build before activation; the fields then hold the pieces the
 * asserts read. Start's replay flag goes into PauseMenu.initialised, and with it set the level
 * skips the meeting and opens on the fight with the hawk 15 units further left. Heard, RunUntil
 * and Talk step simulated frames, record messages in order or tap through dialogue. Build reads
 * timerSeconds and hawkX, so a test sets them before loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The hawk level (FarmControlBoss) from the meeting to the credits, and the hawk itself.
public class HawkLevelTests : EngineTest
{
	/// <summary>
	/// Top of the filled tile rows, 3 * 2.4 = 7.2; a chicken spawned at Floor + 1 with a box 2 high
	/// rests on it.
	/// </summary>
	const float Floor = LevelScene.FloorTop;
	LevelScene L;
	FarmControlBoss boss;
	Hawk hawk;
	Farmer farmer;
	TextHolder text;
	ChickenCounter counter;
	/// <summary>
	/// In the order of the x values passed, so hens[0] is the chicken at the first x.
	/// </summary>
	Chicken[] hens;
	/// <summary>
	/// Read by Build: the countdown's seconds and the x of the hawk's spawn mark.
	/// </summary>
	float timerSeconds = 100, hawkX = 100;

	/// <summary>
	/// These statics outlive a test, so each test resets them; initialised is then set by Start and
	/// by the level itself.
	/// </summary>
	public HawkLevelTests()
	{
		PauseMenu.initialised = false;
		Registry.showCredits = false;
		Registry.language = "English";
	}

	// The hawk level as its scene holds it, on top of the shared level objects.
	void Build(LevelScene l, float[] chickenXs)
	{
		l.timer.countDown = true;
		l.timer.setSeconds = timerSeconds;
		// Mark gives an empty object used only as a position.
		Transform Mark(string n, float x, float y) => l.Add(n, x, y).transform;
		// Box adds a w by h box collider, either a trigger or solid.
		GameObject Box(string n, float x, float y, float w, float h, bool trigger, GameObject parent = null)
		{
			GameObject go = l.Add(n, x, y, parent);
			var b = go.AddComponent<BoxCollider2D>();
			b.size = new Vector2(w, h); b.isTrigger = trigger;
			return go;
		}

		GameObject th = l.Add("TextHolder", 0, -9, l.ui);
		GameObject content = l.Add("content", 0, 0, th);
		text = th.AddComponent<TextHolder>();
		text.content = content;
		text.textBox = l.Add<tk2dTextMesh>("text", 0, 0, content);
		text.faceSprite = l.Add<tk2dSprite>("face", -10, 0, content);
		LevelScene.Set(text, "textArrow", l.Add("textArrow", 10, -2, content).transform);
		text.buttons = l.Add("buttons", 0, -3, th);
		text.btYes = l.Add<tk2dUIItem>("btYes", -3, 0, text.buttons);
		text.btNo = l.Add<tk2dUIItem>("btNo", 3, 0, text.buttons);
		GameObject speech = l.Add("speech", 0, 12, th);
		speech.AddComponent<tk2dTextMesh>();
		l.Add<tk2dSlicedSprite>("bg", 0, 0, speech);
		text.speech = speech.AddComponent<SpeechText>();
		// The dialogue content starts hidden; Talk loops while text.active holds.
		content.SetActive(false);

		// The farmer is built at x -30, yet after GameInit the meeting test finds him more than 30
		// units right of the player.
		GameObject f = l.Add("farmer", -30, 10);
		f.layer = LayerMask.NameToLayer("Farmer");
		f.AddComponent<Rigidbody2D>().gravityScale = 10;
		f.AddComponent<BoxCollider2D>().size = new Vector2(2, 4);
		GameObject feet = l.Add("feet", 0, -1.2f, f);
		feet.layer = f.layer;
		feet.AddComponent<CircleCollider2D>().radius = 0.8f;
		GameObject fs = l.Add("sprite", 0, 0, f);
		fs.AddComponent<tk2dSprite>(); fs.AddComponent<tk2dSpriteAnimator>(); fs.AddComponent<MeshRenderer>();
		farmer = f.AddComponent<Farmer>();
		farmer.actor = true;
		farmer.textHolder = text;
		// The ground checks at -2.05 sit just under the feet circle, whose bottom is -1.2 - 0.8 =
		// -2.0.
		farmer.leftCheck = l.Add("leftCheck", -0.8f, -2.05f, f).transform;
		farmer.midCheck = l.Add("midCheck", 0, -2.05f, f).transform;
		farmer.rightCheck = l.Add("rightCheck", 0.8f, -2.05f, f).transform;

		// The hawk's box hangs below it (its claws); the ground probe starts at the bird.
		GameObject h = Box("hawk", 0, 0, 3, 4, true);
		h.GetComponent<BoxCollider2D>().offset = new Vector2(0, -2);
		h.tag = "Hawk";
		h.AddComponent<Rigidbody2D>().gravityScale = 0;
		GameObject hs = l.Add("sprite", 0, 0, h);
		hs.AddComponent<tk2dSprite>(); hs.AddComponent<tk2dSpriteAnimator>();
		hawk = h.AddComponent<Hawk>();
		// The hawk starts switched off; the tests expect it to come on only when the fight starts.
		h.SetActive(false);

		hens = new Chicken[chickenXs.Length];
		for (int i = 0; i < hens.Length; i++)
		{
			// Solid chicken boxes 1 wide and 2 high, centred 1 above the floor top.
			GameObject c = Box("chicken", chickenXs[i], Floor + 1, 1, 2, false);
			c.tag = "Tame";
			c.AddComponent<Rigidbody2D>().gravityScale = 10;
			hens[i] = c.AddComponent<Chicken>();
		}
		GameObject cc = l.Add("chickenCounter", 10, 13, l.ui);
		l.Add<tk2dTextMesh>("count", 1, 0, cc); l.Add<tk2dSprite>("icon", 0, 0, cc);
		l.statusBar.chickenCounter = counter = cc.AddComponent<ChickenCounter>();
		// The enemy arrow points at the hawk.
		l.enemyArrow.target = h.transform;

		GameObject bossGo = l.Add("FarmControl", 0, 0);
		boss = bossGo.AddComponent<FarmControlBoss>();
		boss.kade = l.player; boss.textHolder = text; boss.cam = l.follow; boss.timer = l.timer;
		boss.statusBar = l.statusBar; boss.farmer = farmer; boss.hawk = hawk; boss.arrow = l.enemyArrow;
		boss.chickenCounter = counter;
		boss.spawnPoint = Box("spawnPoint", 30, Floor + 5, 2, 10, true).AddComponent<Spawn>();
		FarmExit Exit(string n, float x)
		{
			GameObject e = Box(n, x, Floor + 5, 2, 10, true);
			Box("wallCollider", 0, 0, 2, 10, false, e);
			Box("sprite", 0, 0, 2, 10, false, e);
			return e.AddComponent<FarmExit>();
		}
		boss.levelBegin = Exit("levelBegin", 5);
		// Level begin at x 5 and end at x 144, each a trigger 10 high holding a solid wall and a
		// sprite.
		boss.levelEnd = Exit("levelEnd", 144);
		boss.kadeSpawn = Mark("kadeSpawn", 20, Floor + 2);
		boss.kadeSpawn2 = Mark("kadeSpawn2", 60, Floor + 2);
		// With hawkX 100 the mark is at (100, 35); the replay test finds the hawk at 85.
		boss.hawkSpawn = Mark("hawkSpawn", hawkX, 35);
		boss.spawnShop = Mark("spawnShop", 120, Floor + 2);
		boss.shopTransform = Mark("shop", 120, 15);
		boss.shopTransform.gameObject.SetActive(false);
		// Solid walls 2 wide at x 12 and 138, so their inner faces are at 13 and 137.
		boss.boundary = new[] { Box("boundaryL", 12, 30, 2, 60, false), Box("boundaryR", 138, 30, 2, 60, false) };
		foreach (GameObject b in boss.boundary) b.tag = "Wall";
	}

	void Start(bool replay, params float[] chickenXs)
	{
		PauseMenu.initialised = replay;
		// Build runs while the level still sits under its inactive holder, so everything it adds
		// wakes together.
		L = LevelScene.Load(l => Build(l, chickenXs));
		// The farmer passes the boundaries (its layers do not meet theirs).
		foreach (GameObject b in boss.boundary)
			foreach (Collider2D c in farmer.GetComponentsInChildren<Collider2D>())
				Physics2D.IgnoreCollision(b.GetComponent<Collider2D>(), c);
	}

	static List<string> Heard(params string[] names)
	{
		var heard = new List<string>();
		foreach (string n in names) Messenger.AddListener(n, () => heard.Add(n));
		return heard;
	}

	static bool RunUntil(Func<bool> done, float seconds)
	{
		// Time is counted in Host.FrameTime steps, not real time; done() is checked once more
		// after the loop so a condition met on the last frame still counts.
		for (float t = 0; t < seconds && !done(); t += Host.FrameTime) Host.Frame();
		return done();
	}

	// Taps through the dialogue; returns how many lines it showed.
	int Talk()
	{
		int lines = 0;
		// The cap of 10 ends the loop if a dialogue never closes.
		while (text.active && lines < 10)
		{
			Host.Run(0.5f);
			lines++;
			// Press and release land on separate frames so each reads as one tap.
			Host.KeyDown("mouse0"); Host.Frame(); Host.KeyUp("mouse0"); Host.Frame();
		}
		return lines;
	}

	[Fact]
	public void MeetingTheFarmerLeadsToTheHawkFight()
	{
		Start(false, 70, 80, 90, 100, 110, 120); // six chickens
		// Listeners are added before any frame runs so GameInit cannot be missed.
		var heard = Heard("GameInit", "ReachedKade", "StoppedTalking");
		// The level starts 0.3 s after loading, so 0.4 s passes that point.
		Host.Run(0.4f);
		Assert.True(RunUntil(() => heard.Contains("GameInit"), 3));
		Assert.True(farmer.gameObject.activeSelf && farmer.transform.position.x > L.kade.transform.position.x + 30);
		Assert.True(RunUntil(() => heard.Contains("ReachedKade"), 5));
		float gap = farmer.transform.position.x - L.kade.transform.position.x;
		// The farmer stops 10 to 14 units right of the player.
		Assert.InRange(gap, 10, 14);
		Host.Run(0.2f);
		Assert.True(text.active);
		Assert.Equal(4, Talk());
		Assert.Equal(new[] { "GameInit", "ReachedKade", "StoppedTalking" }, heard);
		Host.Run(1.2f);
		// Alpha 1: the fader covers the screen fully during the switch.
		Assert.Equal(1, L.screenFader.color.a, 2);
		Host.Run(0.3f);
		Assert.False(farmer.gameObject.activeSelf);
		// While the screen is dark the player moves to kadeSpawn2 at x 60.
		Assert.Equal(60, L.kade.transform.position.x, 0);
		Assert.All(boss.boundary, b => Assert.True(b.activeSelf));
		Host.Run(0.6f);
		Assert.True(hawk.gameObject.activeSelf && hawk._active && L.enemyArrow._active);
		// Set now, so the reload below plays as a replay.
		Assert.True(PauseMenu.initialised);
		Host.Run(1f);
		Assert.True(L.timer._active && LevelScene.Get<bool>(L.dPad, "visible"));
		Assert.Equal(1, L.healthBar.GetComponent<tk2dClippedSprite>().color.a, 2);

		// A replay goes straight to the fight, the hawk 15 units further left.
		Host.LoadLevel(1);
		heard = Heard("GameInit", "StartedTalking");
		Host.Run(0.4f);
		Assert.True(RunUntil(() => heard.Contains("GameInit"), 3));
		// The spawn mark's 100 less 15 gives 85.
		Assert.Equal(85, hawk.transform.position.x);
		Assert.All(boss.boundary, b => Assert.True(b.activeSelf));
		Host.Run(0.6f);
		Assert.True(hawk.gameObject.activeSelf && !farmer.gameObject.activeSelf);
		// No StartedTalking: a replay opens with no dialogue.
		Assert.Equal(new[] { "GameInit" }, heard);
	}

	// Starts the fight at once (a replay) with chickens at those x; counts the chickens that die.
	List<Transform> Fight(params float[] chickenXs)
	{
		Start(true, chickenXs);
		var died = new List<Transform>();
		// Each death passes the dead chicken's transform.
		Messenger.AddListener<Transform>("ChickenDied", died.Add);
		Host.Run(0.4f);
		return died;
	}

	/// <summary>
	/// Reads the counter's private textField by name; the text gives the chickens still alive.
	/// </summary>
	string Count => LevelScene.Get<tk2dTextMesh>(counter, "textField").text;

	[Fact]
	public void HawkCarriesTheNearestChickenUpWhereItDies()
	{
		// In a fight the hawk comes on at 85: the hen at 92 is 7 away and the hen at 40 is 45
		// away, so hens[0] is nearest.
		var died = Fight(92, 40);
		Assert.True(RunUntil(() => hawk.hasCaught, 5));
		Assert.Same(hawk.transform, hens[0].transform.parent);
		Assert.Same(hens[0].transform, hawk.targetTransform);
		Assert.True(RunUntil(() => died.Count > 0, 6));
		Assert.Equal(new[] { hens[0].transform }, died);
		Assert.False(hens[0].gameObject.activeSelf);
		// It climbs to its ceiling near y 44 before the chicken dies.
		Assert.InRange(hawk.transform.position.y, 43, 45);
		// One of the two chickens is left.
		Assert.Equal("1", Count);
		// After the kill it turns to the remaining chicken.
		Assert.Same(hens[1].transform, hawk.targetTransform);
	}

	[Fact]
	public void ShotHawkDropsTheChickenWhichFallsFree()
	{
		var died = Fight(92, 40);
		Assert.True(RunUntil(() => hawk.hasCaught && hawk.transform.position.y > 20, 8));
		Vector3 p = hawk.transform.position;
		// A bullet 6 units left of the hawk and 0.5 below it at 80 units a second reaches it in 6
		// / 80 = 0.075 s, well inside the 0.5 s wait.
		L.holder.MakeBullet(p.x - 6, p.y - 0.5f, new Vector2(80, 0));
		Assert.True(RunUntil(() => !hawk.hasCaught, 0.5f));
		Chicken hen = hens[0];
		// The dropped chicken is unparented and no longer marked caught.
		Assert.True(hen.transform.parent == null && !hen.wasCaught);
		Host.Run(2);
		// It falls back to Floor + 1, where it first stood.
		Assert.Equal(Floor + 1, hen.transform.position.y, 1);
		Assert.True(hen.gameObject.activeSelf && died.Count == 0);
		// Both chickens still count.
		Assert.Equal("2", Count);
	}

	[Fact]
	public void HawkSwoopsOnlyAtATargetWithin14UnitsOnEitherSide()
	{
		// With hawkX 125 the fight's hawk comes on at 110; the one chicken at x 20 is far off to
		// the left.
		hawkX = 125;
		Fight(20);
		// First the player waits on a ledge 11 right of and 10 below where the hawk comes on (110, 35):
		// its first search picks him, and it swoops at him.
		var ledge = new GameObject("ledge") { layer = LayerMask.NameToLayer("Ground") };
		// The 24 by 2 ledge at (112, 22) spans x 100 to 124 with its top at 23, where the player's
		// feet rest when placed at y 25 (25 - 2.0 = 23).
		ledge.AddComponent<BoxCollider2D>().size = new Vector2(24, 2);
		ledge.transform.position = new Vector3(112, 22);
		// Waits until the controller has scheduled StartHawk, so the player is in place before the
		// hawk's first search.
		Assert.True(RunUntil(() => boss.IsInvoking("StartHawk"), 2));
		L.kade.transform.position = new Vector3(121, 25);
		float hp = L.player.health;
		Assert.True(RunUntil(() => L.player.health < hp, 4));
		Assert.Same(L.kade.transform, hawk.targetTransform);
		Assert.True(LevelScene.Get<float>(hawk, "lastSwoopTime") > 0); // set when RunDir swoops
		var gaps = new List<float>();
		// was starts true, so a swoop already under way when the loop begins is not taken as a new
		// one.
		bool was = true;
		for (int i = 0; i < 900; i++)
		{
			Host.Frame();
			// The gap is taken on the frame a swoop begins, outside acting.
			if (hawk.swooping && !was && !hawk.acting) gaps.Add(Math.Abs(hawk.targetTransform.position.x - hawk.transform.position.x));
			was = hawk.swooping;
		}
		Assert.NotEmpty(gaps);
		Assert.All(gaps, g => Assert.InRange(g, 0, 14));
	}

	[Fact]
	public void HawkTurnsAtWallsAndHurtsThePlayerOncePer2s()
	{
		hawkX = 115;
		// The chicken at 142 lies past the right wall, so the hawk heads right.
		Fight(142); // beyond the right boundary
		float maxX = 0;
		bool turned = false;
		for (int i = 0; i < 480; i++)
		{
			Host.Frame();
			// Frames while the hawk is acting are left out.
			if (hawk.acting) continue;
			maxX = Math.Max(maxX, hawk.transform.position.x);
			turned |= hawk.facing == "left";
		}
		Assert.True(turned);
		// It gets past 130 but stays under 137.5, near the right wall's inner face at 137.
		Assert.InRange(maxX, 130, 137.5f);

		// The hawk is switched off and pinned 3 units above the player with zero velocity each
		// frame, so contact lasts all 200 frames.
		hawk._active = false;
		var hp = new List<float>();
		for (int i = 0; i < 200; i++)
		{
			hawk.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			hawk.transform.position = L.kade.transform.position + new Vector3(0, 3);
			Host.Frame();
			// Samples at frames 49, 99, 149 and 199.
			if (i % 50 == 49) hp.Add(L.player.health);
		}
		// Health falls by 2 just once between the second and third samples, so steady contact
		// hurts only at intervals.
		Assert.Equal(new float[] { 4, 4, 2, 2 }, hp);
	}

	// A short fight (2.4 to 3.6 s on the timer) up to the moment time runs out.
	List<string> TimeUp()
	{
		// Build reads the 3 s before Fight loads the level.
		timerSeconds = 3;
		Fight(60, 100);
		var heard = Heard("TimeUp", "ReachedKade", "StoppedTalking");
		Assert.True(RunUntil(() => heard.Contains("TimeUp"), 8));
		return heard;
	}

	[Fact]
	public void TimeUpSendsTheHawkOffAndTheFarmerThanksThePlayer()
	{
		var heard = TimeUp();
		Assert.True(L.player.alive);
		Host.Run(0.4f);
		// Alpha 0: the timer and health bar have faded out.
		Assert.Equal(0, L.timer.GetComponent<tk2dTextMesh>().color.a);
		Assert.Equal(0, L.healthBar.GetComponent<tk2dClippedSprite>().color.a);
		Assert.False(LevelScene.Get<bool>(L.dPad, "visible") || L.enemyArrow._active);
		Assert.True(RunUntil(() => !hawk.gameObject.activeSelf, 5));
		Assert.Equal(44, hawk.transform.position.y, 1); // its ceiling
		Assert.True(RunUntil(() => heard.Contains("ReachedKade"), 5));
		Assert.InRange(farmer.transform.position.x - L.kade.transform.position.x, 10, 14);
		Host.Run(0.2f);
		Assert.Equal(3, Talk());
		// The end of this dialogue stores HasBike.
		Assert.True(PreviewLabs.PlayerPrefs.GetBool("HasBike"));
	}

	[Fact]
	public void FinalShopTalkEndsOnTheCredits()
	{
		var asked = new List<object>();
		// The host passes requests for unregistered levels to missingLevel; they are collected
		// here.
		Host.missingLevel = asked.Add;
		TimeUp();
		// The farmer's thanks come first; Talk taps through them before the shop.
		Assert.True(RunUntil(() => text.active, 6));
		Talk();
		Host.Run(1.2f);
		Assert.True(boss.shopTransform.gameObject.activeSelf);
		// The camera moves to the shop at x 120.
		Assert.Equal(120, L.cam.transform.position.x);
		// The player is put near spawnShop at x 120.
		Assert.InRange(L.kade.transform.position.x, 109, 120);
		Host.Run(1.3f);
		Assert.InRange(farmer.transform.position.x, 106, L.kade.transform.position.x);
		Assert.Equal(5, Talk());
		Host.Run(0.35f);
		// Credits are flagged before any level is asked for.
		Assert.True(Registry.showCredits);
		Assert.Empty(asked);
		Host.Run(0.5f);
		// Level 0 is asked for; only index 1 is registered, so the request lands in asked.
		Assert.Equal(new object[] { 0 }, asked);
	}
}
