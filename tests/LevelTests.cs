/*
 * Drives one level scene per test through Host's simulated input and clock, then checks the
 * player, pads, camera and menus. Most tests build the scene with Started, which can take a setup
 * callback that places extra objects through Thing; the tips test calls LevelScene.Load itself.
 * Heard collects Messenger event names so assertions can check which broadcasts fired and in what
 * order. Every asserted state is tied to the Host.Run seconds and Host.Frame steps that come
 * before it, so changing a wait can change what a test observes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// A level's jobs, one test a job, in the level scene as PauseMenu starts it: the start and its tips, the
// pads, the ledge, jumps, shots, firecrackers, eggs, enemies, game over, the pause menu and the camera;
// and a caught player and a shot chicken.
public class LevelTests : EngineTest
{
	/// <summary>
	/// Registers one listener per name, and each listener appends its own name to a shared list, so
	/// the list records broadcasts in arrival order. A name given twice is recorded twice per
	/// broadcast. Only broadcasts made after this call are caught, so call it just before the
	/// action under test.
	/// </summary>
	static List<string> Heard(params string[] names)
	{
		var heard = new List<string>();
		// foreach gives each iteration its own n, so each lambda captures its own name rather than
		// the last one.
		foreach (string n in names) Messenger.AddListener(n, () => heard.Add(n));
		return heard;
	}

	// Loads the level, lets PauseMenu start it, shows the pads as a level controller does.
	static LevelScene Started(Action<LevelScene> setup = null, int crackers = 0)
	{
		// Registry.language is static, so it is reset here; otherwise a language set by an earlier
		// test would carry over.
		Registry.language = "English";
		var L = LevelScene.Load(setup, crackers);
		// The first wait lets the loaded scene start before the pads are shown, and the second
		// lets them appear before the test acts.
		Host.Run(0.4f);
		L.ShowControls();
		Host.Run(0.4f);
		return L;
	}

	/// <summary>
	/// Adds a tagged object at (x, y) with a w by h BoxCollider2D, which is a trigger by default.
	/// Pass trigger false for solid bodies such as floors or chickens. The object is returned so
	/// callers can set its layer or add components.
	/// </summary>
	static GameObject Thing(LevelScene L, string name, string tag, float x, float y, float w = 2, float h = 4, bool trigger = true)
	{
		GameObject go = L.Add(name, x, y);
		go.tag = tag;
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h); box.isTrigger = trigger;
		return go;
	}

	[Fact]
	public void CaughtPlayerEndsTheGame()
	{
		var L = Started();
		// Registered before caught is set, so exactly one PlayerCaught is expected.
		var heard = Heard("PlayerCaught");
		L.player.caught = true; // what Farmer.CatchPlayer sets
		Host.Run(0.5f);
		Assert.Single(heard);
		Assert.True(L.deathScreen.gameObject.activeSelf);
		// Both pads must be hidden, and the health bar's alpha of 0 shows it has faded out too.
		Assert.False(L.dPad.gameObject.activeSelf || L.shootPad.gameObject.activeSelf);
		Assert.Equal(0, L.healthBar.GetComponent<tk2dClippedSprite>().color.a);
	}

	[Fact]
	public void ShotChickenDropsAnEggAndLowersTheCounter()
	{
		ChickenCounter counter = null;
		var L = Started(l =>
		{
			for (int i = 0; i < 2; i++)
			{
				// Two solid chickens on the floor at x 30 and x 40. The egg asserted near x 30
				// shows that the one at x 30 is the one hit.
				GameObject c = Thing(l, "chicken", "Tame", 30 + 10 * i, LevelScene.FloorTop + 1, 1, 2, false);
				c.AddComponent<Rigidbody2D>();
				c.AddComponent<Chicken>();
			}
			GameObject cc = l.Add("chickenCounter", 10, 13, l.ui);
			l.Add<tk2dTextMesh>("count", 1, 0, cc); l.Add<tk2dSprite>("icon", 0, 0, cc);
			// The counter must read "2" once the level starts, one for each Tame chicken.
			l.statusBar.chickenCounter = counter = cc.AddComponent<ChickenCounter>();
		});
		Assert.Equal("2", LevelScene.Get<tk2dTextMesh>(counter, "textField").text);
		// Fire1 is held for a single frame, so a single shot is fired.
		Host.KeyDown("Fire1"); Host.Frame(); Host.KeyUp("Fire1");
		Host.Run(0.3f);
		Assert.Single(GameObject.FindGameObjectsWithTag("Tame"));
		Assert.Contains(GameObject.FindGameObjectsWithTag("Egg"), e => Mathf.Abs(e.transform.position.x - 30) < 1);
		Assert.Equal("1", LevelScene.Get<tk2dTextMesh>(counter, "textField").text);
	}

	[Fact]
	public void LoadingTipFadesAndSpawnSendsGameInit()
	{
		// French plus showTips, so the tips screen is up on the first frame with a French title.
		Registry.language = "French";
		var L = LevelScene.Load(l => l.Add<Spawn>("spawn", 26, 10).gameObject.AddComponent<BoxCollider2D>().isTrigger = true, showTips: true);
		Host.Frame();
		Assert.Equal("ASTUCE:", L.gameTips.titleText.text);
		var images = new HashSet<string>();
		// Deactivating and reactivating the tips object re-picks the image; over 30 toggles all
		// four names must turn up.
		for (int i = 0; i < 30; i++) { L.gameTips.gameObject.SetActive(false); L.gameTips.gameObject.SetActive(true); images.Add(L.gameTips.tipImage.spriteName); }
		Assert.Equal(new[] { "image-1", "image-2", "image-3", "image-4" }, images.OrderBy(n => n));
		// Registered after the tips checks, so only the start-up broadcasts that follow are
		// recorded.
		var heard = Heard("GameSetup", "GameStart", "GameInit");
		Host.Run(1.2f);
		// Within 1.2 s both the load screen and the tips are gone.
		Assert.False(L.loadScreen.gameObject.activeSelf || L.gameTips.gameObject.activeSelf);
		Host.SetAxis("Horizontal", 1);
		var spawn = GameObject.Find("spawn");
		// With the axis held right, frames are stepped (at most 60) until Spawn has scheduled
		// CallInit through Invoke.
		for (int i = 0; i < 60 && !spawn.GetComponent<Spawn>().IsInvoking("CallInit"); i++) Host.Frame();
		Host.Run(0.03f);
		// 0.03 s after scheduling, GameInit has not fired; 0.05 s later it has, and the spawn
		// object is inactive. The delay falls inside that window.
		Assert.Equal(new[] { "GameSetup", "GameStart" }, heard);
		Host.Run(0.05f);
		Assert.Equal("GameInit", heard.Last());
		Assert.False(spawn.activeSelf);
	}

	[Fact]
	public void DPadRunsTurnsAndDashesAndCrouchAreasCrouch()
	{
		// A Crouch-tagged trigger at x 14, in the player's path when running left.
		var L = Started(l => Thing(l, "low", "Crouch", 14, 8.5f, 2, 2.6f));
		// Pressing two units left of the d-pad's centre runs the player left.
		Host.Press(L.dPad.GetComponent<tk2dUIItem>(), L.ScreenOf(L.dPad, -2));
		Host.Run(0.1f);
		Assert.True(L.body.velocity.x < -20 && L.player.facing == "left");
		Host.Run(0.3f);
		// Inside the crouch area the player crouches and speed falls to between -7 and -5. After
		// 0.8 s more it has passed the area and stands again.
		Assert.True(L.player.crouching);
		Assert.InRange(L.body.velocity.x, -7, -5);
		Host.Run(0.8f);
		Assert.False(L.player.crouching);
		Host.Release(L.dPad.GetComponent<tk2dUIItem>());
		Host.Run(0.5f);
		var pad = L.dPad.GetComponent<tk2dUIItem>();
		Vector2 right = L.ScreenOf(L.dPad, 2);
		// Press, release and press on the right side within a few frames counts as a double tap.
		// It must dash right at 50 to 55 units/s, and the dash ends within 0.4 s.
		Host.Press(pad, right); Host.Frame(); Host.Release(pad); Host.Frame(); Host.Press(pad, right);
		Host.Run(0.15f);
		Assert.True(L.player.isDashing && L.player.facing == "right");
		Assert.InRange(L.body.velocity.x, 50, 55);
		Host.Run(0.4f);
		Assert.False(L.player.isDashing);
	}

	// A step whose lip is on Platform (checkLedge's probe), its wall a tile (CheckWall's); the floor
	// tile before it is empty and a Platform floor takes its place, as checkLedge wants layer 0 empty there.
	[Fact]
	public void RunningAtALedgeHangsThenClimbsOnTop()
	{
		var L = Started(l =>
		{
			l.tiles.SetTile(10, 3, 0, 0); l.tiles.SetTile(9, 2, 0, -1); l.tiles.Build();
			Thing(l, "floor", "Untagged", 25.2f, 6, 2.4f, 2.4f, false).layer = LayerMask.NameToLayer("Platform");
			Thing(l, "lip", "Untagged", 27.6f, 10.2f, 2.4f, 1.2f, false).layer = LayerMask.NameToLayer("Platform");
		});
		Host.SetAxis("Horizontal", 1);
		Host.Run(0.3f);
		Host.SetAxis("Horizontal", 0);
		// After 0.3 s of running right the player hangs from the lip at exactly (25.1, 9.6).
		Assert.Equal(Player.KadeState.onLedge, L.player.kadeState);
		Assert.Equal(new Vector2(25.1f, 9.6f), (Vector2)L.kade.transform.position);
		Assert.True(L.anim.IsPlaying("ledgeHang"));
		// The hang lasts 0.3 s and the climb another 0.3 s. The player ends idle at (27.1, 12.8),
		// which is 2 right of and 3.2 above the hang point.
		Host.Run(0.3f);
		Assert.Equal(Player.KadeState.ClimbingLedge, L.player.kadeState);
		Host.Run(0.3f);
		Assert.Equal(Player.KadeState.Idle, L.player.kadeState);
		Assert.Equal(new Vector2(27.1f, 12.8f), (Vector2)L.kade.transform.position);
		Host.Run(0.5f);
		// Half a second later it is still at y 12.8 and its body is dynamic again, so the climb
		// handed the player back to physics.
		Assert.Equal(12.8f, L.kade.transform.position.y, 2);
		Assert.False(L.body.isKinematic);
	}

	[Fact]
	public void JumpsFromTheGroundOnly()
	{
		var L = Started();
		var jump = L.jumpPad.GetComponent<tk2dUIItem>();
		// Holding the jump pad for 0.1 s gives an upward speed above 30.
		Host.Press(jump); Host.Run(0.1f); Host.Release(jump);
		Assert.True(L.body.velocity.y > 30);
		Host.Run(0.2f);
		float vy = L.body.velocity.y;
		// A Jump key press in mid-air must not add speed, so vy keeps falling.
		Host.KeyDown("Jump"); Host.Frame(); Host.KeyUp("Jump"); Host.Frame();
		Assert.True(L.body.velocity.y < vy);
		Host.Run(2f);
		var shoot = L.shootPad.GetComponent<tk2dUIItem>();
		// Once landed, aiming with the shoot pad (press, then drag right and up) blocks jumping,
		// and the Jump key leaves vertical speed at 0.
		Host.Press(shoot, L.ScreenOf(L.shootPad)); Host.Frame(); Host.Drag(shoot, L.ScreenOf(L.shootPad, 1.5f, 0.5f)); Host.Frame();
		Host.KeyDown("Jump"); Host.Frame(); Host.KeyUp("Jump"); Host.Run(0.1f);
		Assert.Equal(0, L.body.velocity.y, 1);
	}

	/// <summary>
	/// Presses the shoot pad at its centre, drags dx units across and 0.5 up, then waits 0.1 s; a
	/// negative dx aims left. The pad is left pressed, so callers release it to fire.
	/// </summary>
	static void Aim(LevelScene L, float dx = 1.5f)
	{
		var shoot = L.shootPad.GetComponent<tk2dUIItem>();
		Host.Press(shoot, L.ScreenOf(L.shootPad)); Host.Frame();
		Host.Drag(shoot, L.ScreenOf(L.shootPad, dx, 0.5f)); Host.Run(0.1f);
	}

	[Fact]
	public void ShootPadAimsAndFiresAndBulletsHitWalls()
	{
		// A column of tiles at x 13, rows 3 to 6, forms the wall the shots hit.
		var L = Started(l => { for (int y = 3; y < 7; y++) l.tiles.SetTile(13, y, 0, 0); l.tiles.Build(); });
		Host.SetAxis("Horizontal", 1); Host.Run(0.1f); Host.SetAxis("Horizontal", 0);
		Aim(L);
		Assert.Equal(Player.KadeState.Shooting, L.player.kadeState);
		// Aiming stops the player and shows every trajectory dot.
		Assert.Equal(Vector2.zero, L.body.velocity);
		Assert.All(LevelScene.Get<Renderer[]>(L.trajectory, "dotRenderers"), d => Assert.True(d.enabled && d.gameObject.activeSelf));
		Host.Release(L.shootPad.GetComponent<tk2dUIItem>()); Host.Frame();
		// Bullets come from a fixed pool on the holder. The fired one is the single non-kinematic
		// body, and a spent one is parked kinematic at x -10.
		var bullets = LevelScene.Get<BulletCode[]>(L.holder, "bullets");
		Rigidbody2D shot = bullets.Select(b => b.GetComponent<Rigidbody2D>()).Single(b => !b.isKinematic);
		Assert.True(shot.velocity.x > 40 && shot.velocity.y > 10);
		Host.Run(0.5f);
		Assert.True(shot.isKinematic && shot.transform.position.x == -10);
		// Fire1 without aiming shoots flat, with a vertical speed of 0.
		Host.KeyDown("Fire1"); Host.Frame(); Host.KeyUp("Fire1"); Host.Frame();
		shot = bullets.Select(b => b.GetComponent<Rigidbody2D>()).Single(b => !b.isKinematic);
		Assert.Equal(0, shot.velocity.y, 1);
		Host.Run(0.3f);
		Assert.Equal(-10, shot.transform.position.x);
		// The wall hit shows a hit sprite near x 33.6, activates every fragment and plays hit2.
		Assert.Contains(LevelScene.Get<GameObject[]>(L.holder, "hitSprites"), h => h.activeSelf && Mathf.Abs(h.transform.position.x - 33.6f) < 1);
		Assert.All(LevelScene.Get<BulletFragment[]>(L.holder, "bulletFragments"), f => Assert.True(f.gameObject.activeSelf));
		Assert.True(L.sounds.hit2.isPlaying);
		// After an aim left and a run right, quick shots fly right, each reused shot as fast as a new one.
		Aim(L, -1.5f); Host.Release(L.shootPad.GetComponent<tk2dUIItem>()); Host.Run(0.5f);
		var pad = L.dPad.GetComponent<tk2dUIItem>();
		Host.Press(pad, L.ScreenOf(L.dPad, 2)); Host.Run(0.1f); Host.Release(pad);
		for (int i = 0; i < 6; i++)
		{
			Host.KeyDown("Fire1"); Host.Frame(); Host.KeyUp("Fire1"); Host.Frame();
			// Each of the six shots must leave at 50 units/s to the right, so a pooled bullet
			// keeps no speed or direction from its earlier use.
			Assert.Equal(50, bullets.Select(b => b.GetComponent<Rigidbody2D>()).Single(b => !b.isKinematic).velocity.x, 1);
			Host.Run(0.5f);
		}
	}

	[Fact]
	public void FirecrackersSwitchCountDownExplodeAndSwitchBack()
	{
		// Starts with seven firecrackers and an enemy trigger at x 26.
		var L = Started(l => Thing(l, "enemy", "Enemy", 26, 13, 1, 4), crackers: 7);
		var heard = new List<Vector2>();
		Messenger.AddListener<Vector2>("Explosion", heard.Add);
		var sprite = L.btWeapon.GetComponentInChildren<tk2dSprite>();
		// Tapping the weapon button selects firecrackers, shown by the selected sprite and the
		// count 7.
		Host.Tap(L.btWeapon);
		Assert.Equal("crackerJoystickSelected", sprite.spriteName);
		Assert.Equal("7", L.btWeapon.GetComponentInChildren<tk2dTextMesh>().text);
		Aim(L);
		// In firecracker mode every trajectory dot turns red.
		Assert.All(LevelScene.Get<tk2dSprite[]>(L.trajectory, "dotSprites"), d => Assert.Equal(Color.red, d.color));
		Host.Release(L.shootPad.GetComponent<tk2dUIItem>()); Host.Run(0.4f);
		Assert.Equal("6", L.btWeapon.GetComponentInChildren<tk2dTextMesh>().text);
		var crackers = LevelScene.Get<Firecracker[]>(L.holder, "crackers").Select(c => c.GetComponent<Rigidbody2D>());
		var cracker = crackers.Single(c => !c.isKinematic);
		// 0.4 s after the throw the cracker is past the enemy at x 26 and still moving right at
		// more than 5 units/s.
		Assert.True(cracker.transform.position.x > 26 && cracker.velocity.x > 5);
		Host.Run(0.7f);
		// Exactly one Explosion follows, together with its sound and the camera shake.
		Assert.Single(heard);
		Assert.True(L.sounds.firecracker.isPlaying && LevelScene.Get<bool>(L.follow, "isShaking"));
		Host.Run(1f);
		var thrown = new List<Vector2>(); // six alike, the last two from reused crackers
		for (int i = 0; i < 6; i++)
		{
			Aim(L); Host.Release(L.shootPad.GetComponent<tk2dUIItem>()); Host.Frame();
			thrown.Add(crackers.Single(c => c.gameObject.activeSelf && !c.isKinematic).velocity);
			Host.Run(1.2f);
		}
		// Every throw with the same aim has exactly the velocity of the first throw.
		Assert.All(thrown, v => Assert.Equal(thrown[0], v));
		// 7 minus 1 minus 6 leaves 0. The button falls back to the unselected sprite, and tapping
		// it with none left does not turn firecracker mode on.
		Assert.Equal(0, L.registry.crackers);
		Assert.Equal("crackerJoystick", sprite.spriteName);
		Host.Tap(L.btWeapon);
		Assert.False(L.trajectory.firecracker);
		Assert.Equal("crackerJoystick", sprite.spriteName);
	}

	[Fact]
	public void EggsAndNestsFlyToTheCounterAndCount()
	{
		var L = Started(l =>
		{
			// A hen nest trigger at (26, 7.7) that also carries a 3D BoxCollider.
			GameObject n = Thing(l, "nest", "Untagged", 26, 7.7f, 2, 1);
			n.AddComponent<BoxCollider>(); n.AddComponent<Nest>().henNest = true;
		});
		L.holder.MakeEgg(23, 9);
		Host.Run(1.5f);
		// Running right for 0.35 s takes the player over the egg at x 23 and to the nest.
		Host.SetAxis("Horizontal", 1);
		Host.Run(0.35f);
		Host.SetAxis("Horizontal", 0);
		var icon = L.eggCounter.GetComponentInChildren<tk2dSprite>();
		float pulse = 1;
		// Over 240 frames the icon's largest x scale is kept; it must pulse above 1.5 while the
		// counter rises.
		for (int i = 0; i < 240; i++) { Host.Frame(); pulse = Math.Max(pulse, icon.scale.x); }
		// After the egg and the nest together the total is 5.
		Assert.Equal(5, L.registry.eggs);
		Assert.Equal("5", L.eggCounter.GetComponentInChildren<tk2dTextMesh>().text);
		Assert.True(pulse > 1.5f);
	}

	[Fact]
	public void EnemiesHurtKnockBackAndFlicker()
	{
		GameObject hawk = null, farmer = null;
		var L = Started(l =>
		{
			Thing(l, "enemy", "Enemy", 24, 9);
			(hawk = Thing(l, "hawk", "Hawk", 20, 9)).SetActive(false);
			(farmer = Thing(l, "farmer", "Farmer", 20, 9)).SetActive(false);
		});
		// The bar is full at the start. After one hit, health is 4 and the bar width is 4/6, which
		// fits a width of health over 6.
		Assert.Equal(1, L.healthBar.GetComponent<tk2dClippedSprite>().ClipRect.width);
		Host.SetAxis("Horizontal", 1); Host.Run(0.1f); Host.SetAxis("Horizontal", 0);
		Assert.Equal(4, L.player.health);
		Host.Run(0.05f);
		// The hit knocks the player back to the left and upward.
		Assert.True(L.body.velocity.x < 0 && L.body.velocity.y > 0);
		Assert.Equal(4 / 6f, L.healthBar.GetComponent<tk2dClippedSprite>().ClipRect.width, 3);
		Host.Run(0.2f);
		// The player flickers, with sprite alpha below 1.
		Assert.True(L.anim.Sprite.color.a < 1);
		// A hawk placed on the player during the flicker does no harm, and health stays 4.
		hawk.transform.position = L.kade.transform.position;
		hawk.SetActive(true);
		Host.Run(0.1f);
		Assert.Equal(4, L.player.health);
		// Two explosions, 20 and then 10 units away, bring health from 4 down to 2.
		Messenger.Broadcast<Vector2>("Explosion", (Vector2)L.kade.transform.position + new Vector2(20, 0));
		Messenger.Broadcast<Vector2>("Explosion", (Vector2)L.kade.transform.position + new Vector2(10, 0));
		Assert.Equal(2, L.player.health);
		// The farmer placed on the player takes health to 0.
		farmer.transform.position = L.kade.transform.position;
		farmer.SetActive(true);
		Host.Run(0.1f);
		Assert.Equal(0, L.player.health);
	}

	[Fact]
	public void NoHealthCriesIntoGameOverThenRetryAndMenu()
	{
		GameObject enemy = null;
		// Health 2, so the first enemy hit is fatal; the enemy also gets a Deactivator.
		var L = Started(l => { l.player.health = 2; (enemy = Thing(l, "enemy", "Enemy", 24, 9)).AddComponent<Deactivator>(); });
		// Set after the level has started; the death screen's texts asserted below are French.
		Registry.language = "French";
		var heard = Heard("PlayerDead");
		Host.SetAxis("Horizontal", 1); Host.Run(0.1f); Host.SetAxis("Horizontal", 0);
		// One PlayerDead is heard, and the enemy's collider is disabled.
		Assert.Single(heard);
		Assert.False(enemy.GetComponent<BoxCollider2D>().enabled);
		Host.Run(2f);
		// After 2 s the player is crying and the cry sound plays, but the death screen only
		// appears between 2 and 3.2 s.
		Assert.True(L.anim.IsPlaying("crying") && L.sounds.cry.isPlaying);
		Assert.False(L.deathScreen.gameObject.activeSelf);
		Host.Run(1.2f);
		Assert.True(L.deathScreen.gameObject.activeSelf);
		Assert.Equal("FIN DU JEU", L.deathScreen.title.text);
		Assert.Equal("ESSAYE\nENCORE", L.deathScreen.btRetry.GetComponentInChildren<tk2dTextMesh>().text);
		Assert.False(L.dPad.gameObject.activeSelf || L.jumpPad.gameObject.activeSelf);
		Assert.Equal(0, L.healthBar.GetComponent<tk2dClippedSprite>().color.a);
		// Retry loads a new scene instance, which becomes LevelScene.Current.
		Host.Tap(L.deathScreen.btRetry);
		var L2 = LevelScene.Current;
		Assert.NotSame(L, L2);
		Host.Run(0.4f);
		// Moving the player to (30, -6) brings up the new scene's death screen within a frame.
		L2.kade.transform.position = new Vector3(30, -6);
		Host.Frame();
		Assert.True(L2.deathScreen.gameObject.activeSelf);
		// Menu loads level 0.
		Host.Tap(L2.deathScreen.btMenu);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void PauseButtonPausesShowsTheRunAndPansToOptionsAndQuit()
	{
		tk2dSlicedSprite bg = null;
		// Sunset is added to the camera and BgColor to a sliced background sprite.
		var L = Started(l => { l.cam.AddComponent<Sunset>(); bg = l.Add<tk2dSlicedSprite>("bg"); bg.gameObject.AddComponent<BgColor>(); });
		// The pause panel must show these values: 3 eggs in the level and a saved total of 40.
		L.registry.eggs = 3; PreviewLabs.PlayerPrefs.SetInt("Eggs", 40);
		// The timer runs for 1.2 s, which displays as "0:01".
		L.timer.Init(); Host.Run(1.2f);
		Vector3 at = L.cam.transform.position;
		Host.Tap(L.pauseButton.GetComponent<tk2dUIItem>());
		// Pausing matches the background sprite's colour to the camera's background colour.
		Assert.Equal(L.cam.GetComponent<Camera>().backgroundColor, bg.color);
		Host.Run(0.5f);
		// Time stops, timeScale is 0, and both pads fade to alpha 0.
		Assert.Equal(0, Time.timeScale);
		float paused = Time.time;
		Assert.Equal(0, L.dPad.btLeft.color.a + L.shootPad.sprite.color.a);
		Assert.Equal(new[] { "3", "40", "0:01" }, new[] { L.pausePanel.eggText.text, L.pausePanel.totalEggsText.text, L.pausePanel.timeText.text });
		// Taps a button, runs 0.8 s and requires the camera to sit exactly at the target. The pans
		// complete even though Time.time stays at the paused value.
		Action<tk2dUIItem, Vector3> pan = (bt, to) => { Host.Tap(bt); Host.Run(0.8f); Assert.Equal(to, L.cam.transform.position); };
		// Options is at x -60 and quit at x -120, and both Back and No return the camera to where
		// it was.
		pan(L.pausePanel.btOptions, new Vector3(-60, 20, -10));
		pan(L.options.btBack, at);
		pan(L.pausePanel.btQuit, new Vector3(-120, 20, -10));
		pan(L.quit.btNo, at);
		Assert.Equal(paused, Time.time);
		Host.Tap(L.pausePanel.btResume);
		Assert.Equal(1, Time.timeScale);
		Assert.False(L.pausePanel.gameObject.activeSelf);
		Host.Run(0.5f);
		// On resume the pads fade back in, and the camera follows the running player again.
		Assert.True(L.dPad.btLeft.color.a > 0.5f && L.shootPad.sprite.color.a > 0.5f);
		Host.SetAxis("Horizontal", 1); Host.Run(1f);
		Assert.True(L.cam.transform.position.x > at.x + 10);
		Host.Tap(L.pauseButton.GetComponent<tk2dUIItem>());
		// Retry from the pause menu loads a fresh scene, which gets its controls shown the way
		// Started does it.
		Host.Tap(L.pausePanel.btRetry);
		Host.Run(0.8f);
		var L2 = LevelScene.Current;
		Assert.NotSame(L, L2);
		Host.Run(0.4f); L2.ShowControls(); Host.Run(0.4f);
		Host.Tap(L2.pauseButton.GetComponent<tk2dUIItem>());
		Host.Tap(L2.pausePanel.btQuit); Host.Run(0.8f);
		Host.Tap(L2.quit.btYes);
		// Yes on the quit page shows the screen fader, and within 0.5 s level 0 is loaded.
		Assert.True(L2.screenFader.gameObject.activeSelf);
		Host.Run(0.5f);
		Assert.Equal(0, Application.loadedLevel);
		// PauseMenu.initialised is static, so it is cleared here rather than carried into later
		// tests.
		PauseMenu.initialised = false;
	}

	[Fact]
	public void CameraLooksAheadStaysInBoundsShakesAndRestsAtSetCamY()
	{
		var L = Started(l =>
		{
			// The camera leads the player by 4 units and stops at x 70; the SetCamY area at x 32
			// sets the camera's resting y to 22.
			l.follow.xOffset = 4; l.follow.maxX = 70;
			Thing(l, "camY", "Untagged", 32, 9, 2, 6).AddComponent<SetCamY>()._y = 22;
		});
		Host.SetAxis("Horizontal", 1); Host.Run(0.8f); Host.SetAxis("Horizontal", 0); Host.Run(2f);
		Transform cam = L.cam.transform, kade = L.kade.transform;
		// Facing right, the camera is at kade x + 4 and rests at y 22, and the UI moves with it.
		Assert.Equal(kade.position.x + 4, cam.position.x, 1);
		Assert.Equal(22, cam.position.y, 1);
		Assert.True(Vector3.Distance(cam.position, L.ui.transform.position) < 0.01f);
		// One frame of running left turns the player, and the lead becomes -4.
		Host.SetAxis("Horizontal", -1); Host.Frame(); Host.SetAxis("Horizontal", 0); Host.Run(2f);
		Assert.Equal(kade.position.x - 4, cam.position.x, 1);
		Messenger.Broadcast<Vector2>("Explosion", Vector2.zero);
		var ys = new List<float>();
		for (int i = 0; i < 60; i++) { Host.Frame(); ys.Add(cam.position.y - 22); }
		// Counts sign changes of the y offset from 22 between consecutive frames: at least 8 in 60
		// frames, all within 0.41.
		Assert.True(ys.Zip(ys.Skip(1), (a, b) => a * b < 0).Count(flip => flip) >= 8 && ys.Max(Math.Abs) < 0.41f);
		Host.Run(0.5f);
		Assert.Equal(22, cam.position.y, 1);
		// With the player at x 120, past maxX, the camera stops at x 70.
		kade.position = new Vector3(120, 10);
		Host.Run(2f);
		Assert.Equal(70, cam.position.x);
	}
}
