/*
 * Tests of the tutorial level drive a full scene through the Host input and clock and check what
 * the player sees and what messages are sent. Tutorial builds the scene through LevelScene.Load
 * and stores the pieces in fields, so it must run before any test reads them. It also subscribes
 * to six messages, whose names are collected in heard for later asserts. AtFarm is the replay
 * entry that waits for play to begin at the farm. TapScreen, RunUntil and Dialogue step frames
 * until a condition holds, so timings in the asserts are game seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The tutorial level (story, hints, eggs and weapons, the rooster and the chase, the shop).
public class TutorialTests : EngineTest
{
	/// <summary>
	/// Set by Tutorial, along with the other fields below; a test that skips Tutorial or AtFarm
	/// would find them null.
	/// </summary>
	LevelScene L;
	FarmControlLevel1 ctl;
	TextHolder th;
	SpeechText speech;
	ShopControl shop;
	ShopOverlay overlay;
	Farmer farmer;
	FarmExit begin, end;
	Transform mom, spawnHouse, spawnShop, spawnShamba, spawnFarm;
	GameObject jogoo, chicken;
	tk2dSprite finger, dpadFinger, weaponFinger;
	/// <summary>
	/// Names of the watched messages in the order they were broadcast; a name can appear more than
	/// once.
	/// </summary>
	readonly List<string> heard = new List<string>();

	// The tutorial scene: house and mom on the left, shamba and shop in the middle, the farm
	// (exits at 240 and 330, spawn point at 272) on the right, on a floor that runs past the tile map.
	LevelScene Tutorial(bool replay, string language = "English", bool hints = false, bool chick = false)
	{
		// Both are static values read by the level, so they are set before the scene is built:
		// language picks the text tested in the hint test, and initialised marks a replay.
		Registry.language = language;
		PauseMenu.initialised = replay;
		L = LevelScene.Load(l =>
		{
			// The ground box is 520 wide centred at x 250, covering x -10 to 510, so it reaches
			// past every spawn point and exit placed below.
			GameObject g = l.Add("ground", 250, LevelScene.FloorTop / 2);
			g.layer = LayerMask.NameToLayer("Ground");
			g.AddComponent<BoxCollider2D>().size = new Vector2(520, LevelScene.FloorTop);
			// Spawn points and characters stand 2 units above the floor top.
			float y = LevelScene.FloorTop + 2;
			l.kade.AddComponent<CollectEgg>();

			GameObject t = l.Add("TextHolder", 0, 8, l.ui);
			th = t.AddComponent<TextHolder>();
			GameObject c = l.Add("content", 0, 0, t);
			th.content = c;
			th.textBox = l.Add<tk2dTextMesh>("text", 2, 0, c);
			th.faceSprite = l.Add<tk2dSprite>("face", -8, 0, c);
			LevelScene.Set(th, "textArrow", l.Add("arrow", 8, -2, c).transform);
			// The dialogue content and the yes/no buttons start hidden; tests use
			// th.content.activeSelf as the sign that a line is showing.
			c.SetActive(false);
			th.buttons = l.Add("buttons", 0, -4, t);
			th.btYes = Item(l, "btYes", th.buttons);
			th.btNo = Item(l, "btNo", th.buttons);
			th.buttons.SetActive(false);
			speech = l.Add<tk2dTextMesh>("SpeechText", 0, 2, t).gameObject.AddComponent<SpeechText>();
			l.Add<tk2dSlicedSprite>("bg", 0, 0, speech.gameObject);
			th.speech = speech;

			mom = l.Add("mom", -20, y).transform;
			mom.gameObject.AddComponent<tk2dSpriteAnimator>();
			spawnHouse = l.Add("spawnHouse", 10, y).transform;
			spawnShamba = l.Add("spawnShamba", 150, y).transform;
			spawnShop = l.Add("spawnShop", 200, y).transform;
			spawnFarm = l.Add("spawnFarm", 260, y).transform;
			// The farm spawn point at 272 is a trigger the player walks into after spawning at
			// spawnFarm, 12 units to its left.
			GameObject sp = l.Add("spawnPoint", 272, y);
			sp.AddComponent<BoxCollider2D>().isTrigger = true;
			// The left exit at 240 has its wall 3 units to the left and the right exit at 330 has
			// it 3 units to the right, so each wall is on the outer side.
			begin = Exit(l, "levelBegin", 240, -3);
			end = Exit(l, "levelEnd", 330, 3);
			jogoo = l.Add("jogoo", 330, y);
			jogoo.AddComponent<tk2dSprite>();
			l.enemyArrow.target = jogoo.transform;

			GameObject s = l.Add("shop", 205, 15);
			GameObject o = l.Add("ShopOverlay", 0, 0);
			overlay = o.AddComponent<ShopOverlay>();
			overlay.textHolder = th; overlay.timer = l.timer;
			overlay.content = l.Add("content", 0, 0, o).transform;
			overlay.bg = l.Add<tk2dSlicedSprite>("bg", 0, 0, o);
			overlay.innerBg = l.Add<tk2dSlicedSprite>("innerBg", 0, 0, o);
			overlay.btContinue = Item(l, "btContinue", o);
			overlay.btReplay = Item(l, "btReplay", o);
			shop = s.AddComponent<ShopControl>();
			shop.overlay = overlay; shop.textHolder = th; shop.spawnShop = spawnShop; shop.kade = l.player;
			overlay.shopControl = shop;

			GameObject f = l.Add("farmer", 0, 20);
			f.layer = LayerMask.NameToLayer("Farmer");
			f.AddComponent<Rigidbody2D>().isKinematic = true;
			f.AddComponent<BoxCollider2D>().size = new Vector2(2, 4);
			l.Add("feet", 0, -1.2f, f).AddComponent<CircleCollider2D>().radius = 0.8f;
			GameObject fs = l.Add("sprite", 0, 0, f);
			fs.AddComponent<tk2dSprite>(); fs.AddComponent<tk2dSpriteAnimator>(); fs.AddComponent<MeshRenderer>();
			farmer = f.AddComponent<Farmer>();
			farmer.textHolder = th;
			farmer.leftCheck = l.Add("leftCheck", -0.8f, -2.05f, f).transform;
			farmer.midCheck = l.Add("midCheck", 0, -2.05f, f).transform;
			farmer.rightCheck = l.Add("rightCheck", 0.8f, -2.05f, f).transform;

			ctl = l.Add<FarmControlLevel1>("FarmControl");
			ctl.kade = l.player; ctl.textHolder = th; ctl.cam = l.follow; ctl.timer = l.timer; ctl.statusBar = l.statusBar;
			ctl.spawnPoint = sp.AddComponent<Spawn>();
			ctl.spawnHouse = spawnHouse; ctl.spawnHouse2 = l.Add("spawnHouse2", 0, y).transform;
			ctl.spawnFarm = spawnFarm; ctl.spawnShamba = spawnShamba; ctl.spawnShop = spawnShop;
			ctl.spawnCam = l.Add("spawnCam", 275, 15).transform;
			ctl.mom = mom; ctl.shopTransform = s.transform; ctl.house = l.Add("house", 0, 15).transform;
			ctl.levelBegin = begin; ctl.levelEnd = end; ctl.jogoo = jogoo; ctl.btJump = l.jumpPad;
			ctl.shop = shop; ctl.farmer = farmer;

			finger = l.Add<tk2dSprite>("finger", 0, -20, l.ui);
			dpadFinger = l.Add<tk2dSprite>("dpadFinger", -16, -20, l.ui);
			weaponFinger = l.Add<tk2dSprite>("weaponFinger", 19, -20, l.ui);
			l.Add<WeaponTutorial>("weaponTutorial").speechBubble = speech.GetComponent<tk2dTextMesh>();
			// Hint zones at 280, 290 and 300 lie in order to the right of the farm spawn, so
			// walking right meets the d-pad, jump and shoot hints in turn.
			if (hints)
			{
				Zone<DPadTutorial>(l, 280).textHolder = th;
				var j = Zone<JumpTutorial>(l, 290); j.textHolder = th; j.controller = ctl;
				var h = Zone<ShootTutorial>(l, 300); h.textHolder = th; h.controller = ctl;
			}
			if (chick)
			{
				// The tame chicken stands 2 units right of hint zone 280's range, close enough for
				// a shot from the farm spawn.
				chicken = l.Add("chicken", 290, LevelScene.FloorTop + 1);
				chicken.tag = "Tame";
				chicken.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
				chicken.AddComponent<Rigidbody2D>();
				chicken.AddComponent<Chicken>();
			}
		}, crackers: 1, name: "TutorialLevel");
		// Subscribed after the load returns, so messages broadcast during the load are not in
		// heard.
		foreach (string n in new[] { "GameInit", "StoppedTalking", "PlayerFinishedLevel", "LevelEnd", "ShowWeapon", "CollectedEgg" })
			Messenger.AddListener(n, () => heard.Add(n));
		return L;
	}

	/// <summary>
	/// A button with a 4 by 2 collider under the given parent, so Host.Tap has something to hit.
	/// </summary>
	static tk2dUIItem Item(LevelScene l, string name, GameObject parent)
	{
		GameObject go = l.Add(name, 0, 0, parent);
		go.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
		return go.AddComponent<tk2dUIItem>();
	}

	/// <summary>
	/// An exit is a 4 by 10 trigger plus two solid 1 by 10 boxes: a wall at the given x offset and
	/// one on its sprite child. Tests check which of these are enabled.
	/// </summary>
	static FarmExit Exit(LevelScene l, string name, float x, float wall)
	{
		GameObject e = l.Add(name, x, LevelScene.FloorTop + 5);
		var box = e.AddComponent<BoxCollider2D>();
		box.isTrigger = true; box.size = new Vector2(4, 10);
		l.Add("wallCollider", wall, 0, e).AddComponent<BoxCollider2D>().size = new Vector2(1, 10);
		l.Add("sprite", 0, 0, e).AddComponent<BoxCollider2D>().size = new Vector2(1, 10);
		return e.AddComponent<FarmExit>();
	}

	/// <summary>
	/// A 2 by 6 trigger named after the component type, which lets tests check that
	/// GameObject.Find(typeof(T).Name) no longer finds it once the hint is done.
	/// </summary>
	static T Zone<T>(LevelScene l, float x) where T : Component
	{
		GameObject z = l.Add(typeof(T).Name, x, LevelScene.FloorTop + 3);
		var box = z.AddComponent<BoxCollider2D>();
		box.isTrigger = true; box.size = new Vector2(2, 6);
		return z.AddComponent<T>();
	}

	// A finger tap on the screen, as TextHolder reads it.
	static void TapScreen()
	{
		// Each phase gets its own frame, so a reader that polls touches once per frame sees both
		// Began and Ended.
		Host.Touch(new Vector2(480, 320), TouchPhase.Began); Host.Frame();
		Host.Touch(new Vector2(480, 320), TouchPhase.Ended); Host.Frame();
	}

	/// <summary>
	/// Steps one frame at a time until done returns true or max game seconds pass, then asserts, so
	/// a stall fails with "timed out" rather than hanging.
	/// </summary>
	static void RunUntil(Func<bool> done, float max = 6)
	{
		for (float t = 0; t < max && !done(); t += Host.FrameTime) Host.Frame();
		Assert.True(done(), "timed out");
	}

	// Waits for a dialogue, then taps through it 0.45 s after each line shows; gives each line's
	// face and the three letters typed by then.
	List<string> Dialogue()
	{
		// Each entry is the face sprite name, a colon and the first three typed letters, such as
		// "mom:KAD". A line whose text is under three letters after 0.45 s would throw from
		// Substring.
		var lines = new List<string>();
		RunUntil(() => th.content.activeSelf, 8);
		while (th.content.activeSelf)
		{
			Host.Run(0.45f);
			lines.Add(th.faceSprite.spriteName + ":" + th.textBox.text.Substring(0, 3));
			TapScreen();
		}
		return lines;
	}

	// A replay starts at the farm: the player walks into the spawn point and gets the controls.
	void AtFarm(string language = "English", bool hints = false, bool chick = false)
	{
		// After 0.4 s the player must be exactly at spawnFarm's x; it then waits up to 3 s for
		// GameInit, then half a second more before control.
		Tutorial(true, language, hints, chick);
		Host.Run(0.4f);
		Assert.Equal(spawnFarm.position.x, L.kade.transform.position.x);
		RunUntil(() => heard.Contains("GameInit"), 3);
		Host.Run(0.5f);
	}

	/// <summary>
	/// The first play runs the whole story. The player spawns 2 units left of the house spawn and
	/// walks out. Text types letter by letter and ignores taps in the first 0.4 s. Mom ends 11
	/// units right of the house spawn. The dialogues with the shopkeeper, mom and Kade run in a
	/// fixed order. Play starts at the shamba spawn, with controls, pause, timer and only the
	/// exits' solid parts enabled. Loading level 1 again then starts at the farm.
	/// </summary>
	[Fact]
	public void StoryPlaysFromTheHouseToTheFarm()
	{
		Tutorial(false);
		Host.Run(0.32f);
		Assert.Equal(spawnHouse.position.x - 2, L.kade.transform.position.x, 0);
		Host.Run(1f);
		Assert.True(L.kade.transform.position.x > spawnHouse.position.x + 5);
		RunUntil(() => th.content.activeSelf, 1);
		Assert.True(L.player.acting && !L.player.moveRight);
		Assert.Equal("kadeHappy", th.faceSprite.spriteName);
		Assert.Equal("T", th.textBox.text);
		Host.Run(0.25f);
		Assert.Equal("To", th.textBox.text);
		TapScreen(); // too early: input opens 0.4 s after a line shows
		Assert.True(th.content.activeSelf);
		Assert.Equal(new[] { "kadeHappy:Tod" }, Dialogue());
		Assert.Contains("StoppedTalking", heard);

		Host.Run(1f);
		Assert.Equal(spawnHouse.position.x + 11, mom.position.x, 1);
		Assert.True(mom.GetComponent<tk2dSpriteAnimator>().IsPlaying("scold"));
		Assert.Equal(new[] { "mom:KAD", "mom:I t", "kade:Oka" }, Dialogue());
		RunUntil(() => shop.gameObject.activeSelf, 2);
		Assert.Equal(new[] { "shopkeeper:Hi ", "kadeHappy:IS ", "shopkeeper:Hah", "shopkeeper:If ", "kadeHappy:Oka" }, Dialogue());
		Assert.Equal(new[] { "kadeHappy:Mom", "mom:If " }, Dialogue());
		Assert.Equal(new[] { "kadeSad:Thi", "kadeHappy:I c" }, Dialogue());
		Assert.True(L.player.farming);
		Assert.Equal(spawnShamba.position.x, L.kade.transform.position.x, 1);

		RunUntil(() => heard.Contains("GameInit"), 4);
		Assert.True(PauseMenu.initialised && L.player.canMove && !L.player.acting && !L.player.farming);
		Host.Run(0.4f);
		Assert.True(L.dPad.btRight.color.a > 0.5f && L.jumpPad.GetComponentInChildren<tk2dSprite>().color.a == 0);
		Assert.True(L.pauseButton.GetComponent<BoxCollider2D>().enabled);
		Assert.True(L.timer._active);
		Assert.False(begin.GetComponent<BoxCollider2D>().enabled || end.GetComponent<BoxCollider2D>().enabled);
		Assert.True(begin.transform.Find("sprite").GetComponent<BoxCollider2D>().enabled);
		Host.LoadLevel(1); // a replay starts at the farm
		Host.Run(0.4f);
		Assert.Equal(spawnFarm.position.x, LevelScene.Current.kade.transform.position.x);
	}
	/// <summary>
	/// The text of the speech bubble where hints are shown.
	/// </summary>
	string Said => speech.GetComponent<tk2dTextMesh>().text;

	/// <summary>
	/// In French, walking right into each zone brings up its hint. The d-pad finger lines up with
	/// the d-pad. Pausing hides it with alpha 0 and resuming brings it back to 1. Holding the right
	/// half ends the hint and removes the zone. The jump hint puts the finger on the jump pad and
	/// shows it pressed until tapped. The shoot hint drags the shoot pad 1 to 3.9 units right while
	/// the player is held, and a tap puts it back.
	/// </summary>
	[Fact]
	public void HintsLoopAFingerUntilThePlayerTouchesTheControl()
	{
		AtFarm("French", hints: true);
		var item = L.dPad.GetComponent<tk2dUIItem>();
		Host.SetAxis("Horizontal", 1);
		RunUntil(() => Said == "UTILISATION BOUTONS GAUCHE ET DROIT\nDE CIRCULER", 2);
		Host.SetAxis("Horizontal", 0);
		Host.Run(0.55f);
		Assert.True(L.dPad.right);
		Assert.Equal(L.dPad.transform.localPosition.y, dpadFinger.transform.localPosition.y, 2);
		L.pauseMenu.PauseGame();
		Host.Frame();
		Assert.Equal(0, dpadFinger.color.a);
		Host.Tap(L.pausePanel.btResume);
		Assert.Equal(1, dpadFinger.color.a);
		Host.Press(item, L.ScreenOf(L.dPad, 2)); // the player holds the right half
		Host.Run(0.3f);
		Assert.False(dpadFinger.gameObject.activeSelf || GameObject.Find("DPadTutorial"));
		Assert.False(th.active);

		RunUntil(() => Said == "TAP BOUTON POUR SAUT", 2);
		Host.Release(item);
		Assert.True(L.jumpPad.GetComponentInChildren<tk2dSprite>().color.a > 0);
		Host.Run(0.55f);
		Assert.Equal(L.jumpPad.transform.localPosition, finger.transform.localPosition);
		Assert.Equal("jumpJoystickDown", L.jumpPad.GetComponentInChildren<tk2dSprite>().spriteName);
		Host.Tap(L.jumpPad.GetComponent<tk2dUIItem>());
		Host.Run(0.3f);
		Assert.False(GameObject.Find("JumpTutorial"));

		Host.Press(item, L.ScreenOf(L.dPad, 2));
		RunUntil(() => Said == "GLISSER A TIRER\nFRAPPE LE POULET DEUX FOIS", 2);
		Host.Release(item);
		float x = L.shootPad.transform.localPosition.x;
		Host.Run(0.8f);
		Assert.True(L.player.acting);
		Assert.Equal("shootJoystickDown", L.shootPad.GetComponentInChildren<tk2dSprite>().spriteName);
		Assert.InRange(L.shootPad.transform.localPosition.x, x + 1, x + 3.9f);
		Host.Tap(L.shootPad.GetComponent<tk2dUIItem>());
		Host.Run(0.3f);
		Assert.False(L.player.acting || finger.gameObject.activeSelf || GameObject.Find("ShootTutorial"));
		Assert.Equal(x, L.shootPad.transform.localPosition.x);
	}
	/// <summary>
	/// Shooting the tame chicken within a second shows the egg hint, with the egg counter icon at
	/// full alpha and the health bar hidden. Walking right collects the egg. The weapon button's
	/// collider turns on between 0.3 and 0.45 s later with the switch hint. ShowWeapon follows by
	/// 0.65 s more, bringing the health bar back, and the weapon finger sits 1.2 right of the
	/// button and 4 toward the camera.
	/// </summary>
	[Fact]
	public void ShotChickenLeadsToTheEggThenTheWeapon()
	{
		AtFarm(chick: true);
		Host.KeyDown("Fire1"); Host.Frame(); Host.KeyUp("Fire1");
		RunUntil(() => !chicken.activeSelf, 1);
		Assert.Equal("COLLECT EGGS AND\nSELL THEM AT THE SHOP", Said);
		Host.Run(0.4f);
		Assert.Equal(1, L.eggCounter.transform.Find("icon").GetComponent<tk2dSprite>().color.a);
		Assert.Equal(0, L.healthBar.GetComponent<tk2dClippedSprite>().color.a);
		Host.SetAxis("Horizontal", 1);
		RunUntil(() => !th.active, 2);
		Host.SetAxis("Horizontal", 0);
		Assert.Contains("CollectedEgg", heard);
		Host.Run(0.3f);
		Assert.False(L.btWeapon.GetComponent<BoxCollider2D>().enabled);
		Host.Run(0.15f);
		Assert.True(L.btWeapon.GetComponent<BoxCollider2D>().enabled && speech.gameObject.activeSelf);
		Assert.Equal("TAP THE BUTTON TO\nSWITCH WEAPONS", Said);
		Host.Run(0.65f);
		Assert.Contains("ShowWeapon", heard);
		Assert.Equal(1, L.healthBar.GetComponent<tk2dClippedSprite>().color.a);
		Host.Run(0.6f);
		Assert.Equal(L.btWeapon.transform.localPosition + new Vector3(1.2f, 0, -4), weaponFinger.transform.localPosition);
	}
	/// <summary>
	/// Tapping the weapon button places the rooster and shows the firecracker hint. For example, if
	/// the player stands at 260, then 220 is within 30 of the exit at 240 and becomes 280, or 300
	/// is within 30 of 330 and becomes 240. The firing is the first Explosion, which shows the
	/// escape line, hides the arrow and opens both exits. The farmer appears 3 to 4.05 s later; the
	/// camera and arrow follow him, then return to Kade with an offset once he gives up control.
	/// </summary>
	[Fact]
	public void RoosterThenFirecrackerStartsTheChase()
	{
		AtFarm();
		L.statusBar.ShowBtWeapon(); // what the level does once the first egg is picked up
		Messenger.Broadcast("ShowWeapon");
		Host.Run(0.4f);
		float kx = L.kade.transform.position.x;
		Host.Tap(L.btWeapon);
		// 40 to one side lands within 30 of an exit either way, so it moves 60 inward
		Assert.Contains(jogoo.transform.position.x, new[] { kx - 40 + 60, kx + 40 - 60 });
		Assert.True(L.enemyArrow._active);
		Assert.Equal("USE A FIRECRACKER TO\n HIT THE ROOSTER", Said);
		Host.Run(0.2f);
		Assert.False(weaponFinger.gameObject.activeSelf || GameObject.Find("weaponTutorial"));

		var booms = new List<Vector2>();
		Messenger.AddListener<Vector2>("Explosion", p => booms.Add(p));
		Host.KeyDown("Fire1"); Host.Frame(); Host.KeyUp("Fire1");
		RunUntil(() => booms.Count > 0, 2);
		Assert.Equal("ESCAPE FROM THE FARM\nWHEN THE FARMER COMES", Said);
		Assert.False(L.enemyArrow._active);
		Assert.True(begin.init && end.init && end.GetComponent<BoxCollider2D>().enabled);
		float t = Time.time;
		RunUntil(() => farmer.gameObject.activeSelf, 4.5f);
		Assert.InRange(Time.time - t, 3, 4.05f);
		Assert.True(L.player.acting);
		Host.Run(0.9f);
		Assert.True(farmer.chasing);
		Assert.Equal(farmer.transform, L.follow.target);
		Assert.Equal(farmer.transform, L.enemyArrow.target);
		Host.Run(2.2f);
		Assert.Equal(L.kade.transform, L.follow.target);
		Host.Run(0.7f);
		Assert.False(L.player.acting);
		Assert.True(L.follow.useOffset);
	}
	/// <summary>
	/// Walking right into the open exit finishes the level: LevelEnd comes about a second after
	/// PlayerFinishedLevel. The picked-up eggs are added to the saved 5, Level2Unlocked is saved,
	/// and the player is placed 12 left of the shop spawn. With eggs the shopkeeper's greeting and
	/// overlay lines come before the goodbye and level 0 loads. Without eggs only the goodbye runs
	/// and MainMenu loads with GoToLevels set.
	/// </summary>
	[Theory]
	[InlineData(2, false)]
	[InlineData(0, false)]
	[InlineData(0, true)] // leaving within a second of the flee line
	public void OpenExitLeadsToTheShopAndTheMenu(int eggs, bool flee)
	{
		AtFarm();
		Registry.GoToLevels = false;
		PreviewLabs.PlayerPrefs.SetInt("Eggs", 5);
		L.registry.eggs = eggs; // picked up on the farm
		if (flee)
		{
			// Sets the private field by name so the next explosion is treated as the one after the
			// rooster was hit.
			LevelScene.Set(ctl, "hitJogoo", true); // the rooster is out: the first explosion says the flee line
			Messenger.Broadcast<Vector2>("Explosion", Vector2.zero);
			// Moves the player 60 units right of the farm spawn so walking right reaches the exit
			// at 330 soon after the flee line.
			L.kade.transform.position += new Vector3(60, 0);
		}
		else { begin.Enable(); end.Enable(); } // what the first explosion after the rooster does
		Host.SetAxis("Horizontal", 1);
		RunUntil(() => heard.Contains("PlayerFinishedLevel"), 4);
		Host.SetAxis("Horizontal", 0);
		Assert.True(L.player.finished && L.player.acting && L.player.moveRight);
		Assert.DoesNotContain("LevelEnd", heard);
		Host.Run(1.05f);
		Assert.Contains("LevelEnd", heard);
		RunUntil(() => shop.gameObject.activeSelf, 1);
		Assert.Equal(5 + eggs, PreviewLabs.PlayerPrefs.GetInt("Eggs"));
		Assert.True(PreviewLabs.PlayerPrefs.GetBool("Level2Unlocked"));
		Assert.False(PauseMenu.initialised);
		Assert.Equal(spawnShop.position.x - 12, L.kade.transform.position.x, 0);
		if (flee) // past the chase's time, its camera pan and the line's own 5 s hide, which leaves the talk be
		{
			Host.Run(3.8f);
			Assert.False(farmer.gameObject.activeSelf);
			// The camera must have settled on the shop at x 205 by now, with the farmer gone.
			Assert.Equal(205, L.cam.transform.position.x);
		}
		if (eggs > 0)
		{
			// the greeting's tap opens the overlay, which talks on
			Assert.Equal(new[] { "shopkeeper:Hi ", "shopkeeper:Wow", "shopkeeper:Bri", "kadeHappy:Oka" }, Dialogue());
			RunUntil(() => Application.loadedLevel == 0, 1);
		}
		else
		{
			Assert.Equal(new[] { "shopkeeper:Bri", "kadeHappy:Oka" }, Dialogue());
			RunUntil(() => Application.loadedLevelName == "MainMenu", 1);
		}
		Assert.Equal(eggs == 0, Registry.GoToLevels); // the menu opens on its level page
	}
}
