using System.Linq;
using UnityEngine;

// The farm rush level, the shop's tally, the generated farm, the farmer's chase and his house.
public class FarmRushTests : EngineTest
{
	LevelScene L;
	FarmRushController rush;
	FarmExit begin, end;
	ShopControl shop;
	ShopOverlay overlay;
	EggStack stack;
	TextHolder text;

	static GameObject Box(LevelScene l, string name, float x, float y, float w, float h, bool trigger, GameObject parent = null)
	{
		GameObject go = l.Add(name, x, y, parent);
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h); box.isTrigger = trigger;
		return go;
	}

	static tk2dUIItem Button(LevelScene l, string name, GameObject parent, float x, float y)
	{
		var item = Box(l, name, x, y, 4, 2, false, parent).AddComponent<tk2dUIItem>();
		l.Add<tk2dTextMesh>("text", 0, 0, item.gameObject);
		return item;
	}

	// The dialogue box under the level camera: face and typed text, yes/no buttons, the speech bubble.
	static TextHolder Talk(LevelScene l)
	{
		GameObject t = l.Add("TextHolder", 0, -8, l.cam);
		var th = t.AddComponent<TextHolder>();
		th.content = l.Add("content", 0, 0, t);
		th.content.SetActive(false);
		th.textBox = l.Add<tk2dTextMesh>("text", 0, 0, th.content);
		th.faceSprite = l.Add<tk2dSprite>("face", -10, 0, th.content);
		th.buttons = l.Add("buttons", 0, -3, t);
		th.buttons.SetActive(false); // shown for a question only
		th.btYes = Button(l, "btYes", th.buttons, -3, 0);
		th.btNo = Button(l, "btNo", th.buttons, 3, 0);
		th.speech = l.Add<tk2dTextMesh>("speech", 0, 14, t).gameObject.AddComponent<SpeechText>();
		l.Add<tk2dSlicedSprite>("bubble", 0, 0, th.speech.gameObject);
		LevelScene.Set(th, "textArrow", l.Add("arrow", 8, 0, th.content).transform);
		return th;
	}

	static void Click()
	{
		Host.KeyDown("mouse0"); Host.Frame(); Host.KeyUp("mouse0"); Host.Frame();
	}

	static FarmExit Exit(LevelScene l, string name, float x)
	{
		GameObject e = Box(l, name, x, LevelScene.FloorTop + 5, 4, 10, true);
		Box(l, "wallCollider", 0, 0, 2, 10, false, e);
		Box(l, "sprite", 0, 0, 2, 10, false, e).GetComponent<BoxCollider2D>().enabled = false;
		return e.AddComponent<FarmExit>();
	}

	// The farm rush level as its scene holds it (scene index 3, so the shop overlay shows the tally):
	// the controller, the entrance and far exit, the spawn trigger, the shop on its own floor with its
	// overlay and egg stack, and a one-minute countdown.
	void Rush(int eggs = 0, bool finalSale = false)
	{
		Registry.language = "English";
		LevelScene.Register(3, "FarmRush", l =>
		{
			L = l;
			l.timer.countDown = true; l.timer.setMinutes = 1;
			text = Talk(l);
			begin = Exit(l, "levelBegin", 4);
			end = Exit(l, "levelEnd", 60);
			Box(l, "spawnPoint", 24, LevelScene.FloorTop + 5, 2, 10, true).AddComponent<Spawn>();
			Box(l, "shopFloor", 300, 5, 80, 4, false).layer = LayerMask.NameToLayer("Ground");
			GameObject s = l.Add("shop", 300, 15);
			shop = s.AddComponent<ShopControl>();
			shop.kade = l.player; shop.textHolder = text; shop.finalSale = finalSale;
			shop.spawnShop = l.Add("spawnShop", 0, -5.8f, s).transform;
			GameObject o = l.Add("ShopOverlay", 0, 0);
			overlay = shop.overlay = o.AddComponent<ShopOverlay>();
			overlay.shopControl = shop; overlay.textHolder = text; overlay.timer = l.timer;
			overlay.bg = l.Add<tk2dSlicedSprite>("bg", 0, 0, o);
			overlay.innerBg = l.Add<tk2dSlicedSprite>("innerBg", 0, 0, o);
			GameObject c = l.Add("content", 0, 0, o);
			overlay.content = c.transform;
			foreach (var f in typeof(ShopOverlay).GetFields().Where(f => f.FieldType == typeof(tk2dTextMesh)))
				f.SetValue(overlay, l.Add<tk2dTextMesh>(f.Name, 0, 0, c));
			overlay.btContinue = Button(l, "btContinue", c, -5, -6);
			overlay.btReplay = Button(l, "btReplay", c, 5, -6);
			overlay.eggStack = stack = l.Add<EggStack>("eggStack", 0, 2, c);
			stack.addEggs = true; stack.countText = l.Add<tk2dTextMesh>("count", 4, 0, stack.gameObject);
			stack.currentStack = Enumerable.Range(0, 5).Select(i => l.Add<tk2dSprite>("egg", i, 0, stack.gameObject)).ToArray();
			foreach (tk2dSprite e in stack.currentStack) e.color = Color.clear;
			var grab = l.Add<Screengrab>("screengrab", 0, 0, o);
			grab.screengrabRenderer = l.Add<SpriteRenderer>("image", 0, 0, grab.gameObject);
			grab.btScreengrab = Button(l, "btScreengrab", grab.gameObject, 0, 0);
			grab.btShare = Button(l, "btShare", grab.gameObject, 0, -3);
			grab.btBack = Button(l, "btBack", grab.gameObject, 0, 3);
			overlay.screengrabTaker = grab;
			rush = l.Add<FarmRushController>("FarmRushController");
			rush.kade = l.player; rush.textHolder = text; rush.cam = l.follow; rush.timer = l.timer;
			rush.statusBar = l.statusBar; rush.levelBegin = begin; rush.levelEnd = end; rush.shop = shop;
			rush.spawnPoint = l.Add("spawn", 24, 9).transform;
			rush.kadeSpawn = l.Add("kadeSpawn", 10, LevelScene.FloorTop + 2).transform;
		});
		Host.LoadLevel(3);
		Registry.Instance.eggs = eggs;
	}

	[Fact]
	public void RushWalksInCountsDownAndLeadsToTheShop()
	{
		Rush();
		Host.Frame();
		Assert.Equal(10, L.kade.transform.position.x);
		var heard = new System.Collections.Generic.List<string>();
		foreach (string n in new[] { "GameInit", "TimeUp", "LevelEnd" }) Messenger.AddListener(n, () => heard.Add(n));
		for (int i = 0; i < 180 && heard.Count == 0; i++) Host.Frame();
		Assert.Equal(new[] { "GameInit" }, heard);
		Assert.InRange(L.kade.transform.position.x, 22, 27);
		Assert.True(LevelScene.Get<BoxCollider2D>(begin, "blockCollider").enabled);
		Assert.False(begin.GetComponent<BoxCollider2D>().enabled);
		Assert.Equal("LevelEnd", end.tag);
		Host.Run(2f);
		Assert.True(L.dPad.btLeft.color.a > 0.7f && L.jumpPad.GetComponentInChildren<tk2dSprite>().color.a > 0.7f);
		Assert.Equal(1, L.healthBar.GetComponent<tk2dClippedSprite>().color.a);
		Assert.Equal("0:58", L.timer.GetComponent<tk2dTextMesh>().text);
		Host.Run(58.2f);
		Assert.Equal(new[] { "GameInit", "TimeUp" }, heard);
		Assert.True(begin.GetComponent<BoxCollider2D>().enabled && begin.init);
		Assert.False(LevelScene.Get<BoxCollider2D>(begin, "blockCollider").enabled);
		Host.SetAxis("Horizontal", -1); // out of the hay
		Host.Run(1.2f);
		Assert.True(L.player.finished && PauseMenu.Instance.finished);
		Assert.Equal("0:00", L.timer.GetComponent<tk2dTextMesh>().text); // the countdown stops at zero
		Host.Run(1f);
		Assert.Equal("LevelEnd", heard.Last());
		Host.Run(0.6f);
		Assert.True(shop.gameObject.activeSelf);
		Assert.Equal(300, L.cam.transform.position.x);
		Assert.InRange(L.kade.transform.position.x, 288, 300);
	}

	[Fact]
	public void ShopAddsTheRunsEggsAndTalliesThem()
	{
		PreviewLabs.PlayerPrefs.SetInt("Eggs", 7);
		Rush(eggs: 3);
		Host.Run(2f); // walked in, the countdown runs
		Messenger.Broadcast("PlayerFinishedLevel"); // what an exit sends; it stops the timer
		L.timer.currentTime = 125; // as if the run took 2:05
		Messenger.Broadcast("LevelEnd");
		Host.Run(1.6f);
		Assert.Equal(10, PreviewLabs.PlayerPrefs.GetInt("Eggs"));
		Assert.True(text.content.activeSelf);
		Assert.Equal("shopkeeper", text.faceSprite.spriteName);
		Click();
		Host.Run(1.1f);
		Assert.Equal(0.4f, overlay.bg.color.a, 3);
		Assert.True(overlay.content.gameObject.activeSelf);
		Assert.Equal("EGGS", overlay.eggLabel.text);
		Host.Run(0.4f);
		Assert.NotEqual("3", stack.countText.text);
		Host.Run(1.5f);
		Assert.Equal("3", stack.countText.text);
		Assert.Equal(new[] { 1f, 1, 1, 0, 0 }, stack.currentStack.Select(e => e.color.a));
		Assert.Equal("2:05", overlay.timeCount.text);
		Assert.Equal("10", overlay.totalEggCount.text);
		Assert.True(overlay.btContinue.gameObject.activeSelf && overlay.btReplay.gameObject.activeSelf);
		Host.Tap(overlay.btContinue);
		Host.Run(0.6f);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void ShopWithoutEggsAsksForThemAndReturnsToTheLevels(bool finalSale)
	{
		Rush(eggs: 0, finalSale: finalSale);
		Host.Run(0.4f);
		Messenger.Broadcast("LevelEnd");
		Host.Run(1.6f);
		Assert.Equal("shopkeeper", text.faceSprite.spriteName);
		Click();
		Host.Run(0.6f);
		Assert.Equal("kadeHappy", text.faceSprite.spriteName);
		Click();
		Host.Run(0.8f);
		Assert.False(overlay.gameObject.activeSelf);
		Assert.True(Registry.GoToLevels);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	// A prefab as the asset holds it: switched on, but kept under an inactive root outside the scene.
	static GameObject Prefab(GameObject shelf, string name, float w, float h, bool house = false)
	{
		var go = new GameObject(name);
		go.transform.parent = shelf.transform;
		go.AddComponent<tk2dSprite>().scale = new Vector3(w, h, 1);
		go.AddComponent<ObjectAdjuster>().house = house;
		if (house)
		{
			go.tag = "House"; go.layer = LayerMask.NameToLayer("Structure");
			var box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(w, h); box.offset = new Vector2(0, h / 2); box.isTrigger = true;
		}
		return go;
	}

	static System.Collections.Generic.IEnumerable<ObjectAdjuster> Placed(string group) =>
		GameObject.Find(group).transform.Cast<Transform>().Select(t => t.GetComponent<ObjectAdjuster>()).ToArray();

	static int Top(tk2dTileMap map, int x) =>
		Enumerable.Range(0, 15).Last(y => map.GetTile(x, y, 0) >= 0 || map.GetTile(x, y, 1) >= 0);

	[Fact]
	public void FarmIsGeneratedInChunksAndItsObjectsSettleOnTheGround()
	{
		var shelf = new GameObject("prefabs");
		shelf.SetActive(false);
		TileManager gen = null;
		AnimalManager animals = null;
		L = LevelScene.Load(l =>
		{
			LevelScene.Set(l.tiles, "tiles", null);
			l.tiles.width = 400;
			l.kade.transform.localPosition = new Vector3(20, 22);
			gen = l.map.AddComponent<TileManager>();
			gen.spawnChance = gen.objectSpawnChance = 0; gen.houseRatio = 0.9f; // every slot gets its object, mostly houses
			gen.fence = Prefab(shelf, "fence", 1, 2);
			gen.objectCache = new[] { Prefab(shelf, "tree", 3, 6) };
			gen.houseCache = new[] { Prefab(shelf, "houseA", 14, 6, true), Prefab(shelf, "houseB", 14, 6, true) };
			gen.bushCache = new[] { Prefab(shelf, "bush", 2, 2) };
			animals = l.Add<AnimalManager>("animals");
			for (int i = 0; i < 4; i++) l.Add("goat", 0, 0, animals.gameObject);
			animals.minX = 40; animals.maxX = 400;
		});
		Host.Frame();
		float[] xs = animals.transform.Cast<Transform>().Select(t => t.position.x).ToArray();
		Assert.True(xs.Zip(xs.Skip(1), (a, b) => a <= b).All(b => b) && xs[0] >= 40 && xs[3] <= 400, string.Join(" ", xs));
		var heard = new System.Collections.Generic.List<string>();
		Messenger.AddListener("BuiltMap", () => heard.Add("BuiltMap"));
		Host.Run(0.35f);
		tk2dTileMap map = L.tiles;
		int[] top = Enumerable.Range(0, map.width).Select(x => Top(map, x)).ToArray();
		Assert.All(top.Take(gen.minWidth + 1).Concat(top.Skip(map.width - 24)), t => Assert.Equal(7, t));
		Assert.Contains(8, top); // a slope up, and the slope back down by the end
		int holes = 0;
		GameObject over = null, crate = null;
		float crateX = 0;
		for (int x = 1; x < map.width; x++)
		{
			if (top[x] >= top[x - 1]) continue;
			if (map.GetTile(x - 1, top[x - 1], 1) >= 0) continue; // the foot of a slope down
			int w = 0;
			while (top[x + w] < top[x - 1]) w++;
			Assert.InRange(w, 3, 4);
			Assert.True(x > gen.minWidth && x + w < map.width - 30, "hole at " + x);
			Assert.Equal(new[] { 5, 6 }, new[] { map.GetTile(x - 1, top[x - 1], 0), map.GetTile(x + w, top[x - 1], 0) }.OrderBy(t => t));
			if (holes++ == 0) // an object set down across the hole, and one whose right edge overhangs it
			{
				over = (GameObject)Object.Instantiate(Prefab(shelf, "cart", 12, 2), map.GetTilePosition(x, top[x - 1] + 1) + new Vector3(w * 1.2f, 0), Quaternion.identity);
				crate = (GameObject)Object.Instantiate(Prefab(shelf, "crate", 2, 2), map.GetTilePosition(x, top[x - 1] + 1) - new Vector3(0.6f, 0), Quaternion.identity);
				crateX = crate.transform.position.x;
			}
			x += w;
		}
		Assert.True(holes > 0);
		var placed = new[] { "_houses", "_objects", "_bushes" }.SelectMany(Placed).OrderBy(o => o.transform.position.x).ToArray();
		int[] cols = placed.Select(o => Mathf.RoundToInt(o.transform.position.x / 2.4f) - 2).ToArray();
		for (int k = 1; k < cols.Length; k++)
			if (Enumerable.Range(cols[k - 1], cols[k] - cols[k - 1] + 2).All(c => top[c] == top[cols[k]] && map.GetTile(c, top[c], 0) == 0))
				Assert.InRange(cols[k] - cols[k - 1], 2, 5);
			else Assert.True(cols[k] - cols[k - 1] >= 2);
		Assert.All(placed.Zip(placed.Skip(1), (a, b) => a.name == "bush(Clone)" ^ b.name == "bush(Clone)"), Assert.True);
		var fences = Placed("_fence").Select(o => o.transform.position.x).OrderBy(x => x).ToArray();
		Assert.All(fences.Zip(fences.Skip(1), (a, b) => b - a), d => Assert.True(d >= 4.4f));
		Assert.Empty(heard);
		Host.Run(0.7f);
		Assert.Single(heard);
		Assert.False(L.body.isKinematic); // "GameStart" followed
		int ground = 1 << LayerMask.NameToLayer("Ground");
		foreach (ObjectAdjuster o in placed.Where(o => o.gameObject.activeSelf))
		{
			float e = o.GetComponent<tk2dSprite>().GetBounds().extents.x, x = o.transform.position.x, y = o.transform.position.y;
			for (int i = 0; i <= 7; i++)
				Assert.True(Physics2D.Linecast(new Vector2(x - e - 0.6f + i * (2 * e + 1.2f) / 7, y + 1), new Vector2(x - e - 0.6f + i * (2 * e + 1.2f) / 7, y - 1), ground), o.name + " at " + x);
		}
		var houses = placed.Where(o => o.name.StartsWith("house")).ToArray();
		Assert.Contains(houses, h => h.GetComponent<tk2dSprite>().color == Color.green);
		var standing = houses.Where(h => h.gameObject.activeSelf).ToArray();
		Assert.All(standing.Zip(standing.Skip(1), (a, b) => b.transform.position.x - a.transform.position.x), d => Assert.True(d >= 14));
		Assert.False(over.activeSelf);
		Assert.True(crate.activeSelf);
		Assert.Equal(crateX - 2.4f, crate.transform.position.x, 3); // one step left, onto the ground
	}

	// The farmer as the scene holds him: parked and switched off by his Start until a chase sends him.
	// His pivot sits half a unit above his feet: his wall and hole probes measure from his sprite's
	// bounds (a one-unit box in the stand-in), so they look one unit above and below his feet.
	static Farmer Farmer(LevelScene l, TextHolder th)
	{
		GameObject f = l.Add("farmer", 60, LevelScene.FloorTop + 0.5f);
		f.tag = "Farmer"; f.layer = LayerMask.NameToLayer("Farmer");
		f.AddComponent<Rigidbody2D>().gravityScale = 10;
		var box = f.AddComponent<BoxCollider2D>();
		box.size = new Vector2(2, 4); box.offset = new Vector2(0, 1.5f);
		l.Add("feet", 0, 0.3f, f).AddComponent<CircleCollider2D>().radius = 0.8f;
		GameObject s = l.Add("sprite", 0, 0, f);
		s.AddComponent<tk2dSprite>(); s.AddComponent<tk2dSpriteAnimator>(); s.AddComponent<MeshRenderer>();
		var farmer = f.AddComponent<Farmer>();
		farmer.textHolder = th;
		farmer.leftCheck = l.Add("leftCheck", -0.8f, -0.55f, f).transform;
		farmer.midCheck = l.Add("midCheck", 0, -0.55f, f).transform;
		farmer.rightCheck = l.Add("rightCheck", 0.8f, -0.55f, f).transform;
		return farmer;
	}

	// The chase: the farmer and the dog off the level's right (the dog left of the wall, as it can't
	// jump), the hay, a one-tile wall and pit, and where asked a pit three columns wide in the farmer's
	// way (x 33.6 to 40.8); TimeUp sends the farmer, or the dog when the seed says.
	Farmer Chase(int seed, out Dog dog, bool widePit = false)
	{
		Registry.language = "English";
		Farmer farmer = null; Dog d = null;
		L = LevelScene.Load(l =>
		{
			text = Talk(l);
			farmer = Farmer(l, text);
			var control = l.Add<FarmerControl>("FarmerControl");
			control.farmer = farmer; control.textHolder = text;
			GameObject go = Box(l, "dog", 50, LevelScene.FloorTop + 1, 3, 2, false);
			go.tag = "Dog"; go.SetActive(false);
			go.AddComponent<Rigidbody2D>().gravityScale = 10;
			control.dog = d = go.AddComponent<Dog>();
			LevelScene.Set(control, "_active", true);
			Box(l, "hay", 20, LevelScene.FloorTop + 0.2f, 6, 0.4f, true).tag = "Crouch"; // the player crouches in it
			l.tiles.SetTile(22, 3, 0, 0); l.tiles.SetTile(28, 2, 0, -1); l.tiles.Build(); // a one-tile wall, and a one-tile pit where he drops (x 71)
			if (widePit) { for (int x = 13; x < 16; x++) l.tiles.SetTile(x, 2, 0, -1); l.tiles.Build(); }
		});
		foreach (Collider2D u in L.ui.GetComponentsInChildren<Collider2D>()) // the UI layer meets no character
			foreach (Collider2D c in farmer.GetComponentsInChildren<Collider2D>().Append(d.GetComponent<Collider2D>())) Physics2D.IgnoreCollision(u, c);
		Host.Run(0.4f);
		L.ShowControls();
		Assert.False(farmer.gameObject.activeSelf || d.gameObject.activeSelf);
		UnityEngine.Random.InitState(seed); // even odds: under 0.5 sends the farmer
		Messenger.Broadcast("TimeUp");
		dog = d;
		return farmer;
	}

	[Theory, InlineData(false, false), InlineData(true, false), InlineData(false, true)]
	public void TimeUpSendsTheFarmerWhoWaitsByACrouchingPlayerThenCatchesHimUnlessTheLevelIsDone(bool finished, bool widePit)
	{
		Farmer farmer = Chase(3, out Dog dog, widePit);
		var heard = new System.Collections.Generic.List<string>();
		Messenger.AddListener("PlayerCaught", () => heard.Add("PlayerCaught"));
		Assert.True(farmer.gameObject.activeSelf && !dog.gameObject.activeSelf);
		Assert.Equal("SOMEONE'S COMING!\nI'D BETTER LEAVE", text.speech.GetComponent<tk2dTextMesh>().text);
		float lowestOverPit = float.MaxValue; // his feet, half a unit below his pivot, where the wide pit may be
		void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += Host.FrameTime)
			{
				Host.Frame();
				float x = farmer.transform.position.x;
				if (x > 33.6f && x < 40.8f) lowestOverPit = System.Math.Min(lowestOverPit, farmer.transform.position.y - 0.5f);
			}
		}
		Run(4f);
		Assert.Same(farmer.transform, L.enemyArrow.target);
		Assert.True(farmer.chasing);
		Assert.InRange(farmer.transform.position.x, L.kade.transform.position.x, L.cam.transform.position.x + 47);
		Run(4f);
		Assert.True(lowestOverPit >= LevelScene.FloorTop - 0.1f, $"feet at {lowestOverPit} on his way"); // he jumps the wide pit
		Assert.False(L.player.caught); // he waits while the player crouches in the hay within 12 units
		Assert.Equal(global::Farmer.FarmerState.Panting, farmer.farmerState);
		Assert.InRange(farmer.transform.position.x - L.kade.transform.position.x, 1, 12);
		if (finished) { L.player.finished = true; Messenger.Broadcast("PlayerFinishedLevel"); } // what an exit does
		Host.SetAxis("Horizontal", 1); // out of the hay he runs on, unless the level is done
		Host.Run(0.9f);
		Host.SetAxis("Horizontal", 0);
		Host.Run(4f);
		Assert.Equal(!finished, L.player.caught);
		Assert.Equal(finished ? 0 : 1, heard.Count);
		Assert.Equal(!finished, L.deathScreen.gameObject.activeSelf);
	}

	[Fact]
	public void TimeUpMaySendTheDogWhichRunsToThePlayerAndBitesUnlessHeCrouches()
	{
		Farmer farmer = Chase(2, out Dog dog);
		Assert.True(dog.gameObject.activeSelf && !farmer.gameObject.activeSelf);
		float health = L.player.health;
		Host.Run(0.5f);
		Assert.True(dog.GetComponent<Rigidbody2D>().velocity.x == -18 && dog.transform.position.x < 45);
		Host.Run(2f);
		Assert.InRange(dog.transform.position.x - L.kade.transform.position.x, -0.5f, 0.5f); // it stops at the player
		Assert.Equal(health, L.player.health); // in the hay
		Host.SetAxis("Horizontal", -1); // out of the hay
		Host.Run(1.2f);
		Host.SetAxis("Horizontal", 0);
		Host.Run(0.5f);
		Assert.Equal(health - 2, L.player.health);
	}

	// The farmer's house, hidden off the level until a door calls Init: a floor, the spawn, the exit
	// trigger at the right wall and the radio left of the spawn (3D colliders, as its scripts expect).
	[Theory, InlineData(true), InlineData(false)]
	public void HouseRadioQuestionSendsTheFarmerAndTheExitLeadsBack(bool yes)
	{
		Registry.language = "English";
		Farmer farmer = null; FarmerHouse house = null; HouseItem radio = null;
		L = LevelScene.Load(l =>
		{
			text = Talk(l);
			farmer = Farmer(l, text);
			GameObject h = l.Add("house", 400, 14);
			house = h.AddComponent<FarmerHouse>();
			house.spawn = l.Add("spawn", 0, 2, h).transform;
			Box(l, "floor", 0, -2, 40, 4, false, h).layer = LayerMask.NameToLayer("Ground");
			l.Add<HouseExit>("exit", 14, 2, h).gameObject.AddComponent<BoxCollider>().isTrigger = true;
			radio = l.Add<HouseItem>("radio", -8, 1.5f, h);
			radio.gameObject.AddComponent<BoxCollider>(); radio.farmer = farmer;
			l.kade.AddComponent<Rigidbody>().useGravity = false; // the player's body for the house's 3D contacts
			var box = l.kade.AddComponent<BoxCollider>();
			box.size = new Vector3(2, 2.5f, 1); box.center = new Vector3(0, 0.75f);
		});
		Host.Run(0.4f);
		L.ShowControls();
		text.Display("SOMEONE'S COMING!\nI'D BETTER LEAVE"); // the farmer's warning still shows when the radio asks
		Assert.False(house.gameObject.activeSelf);
		house.Init(new Vector3(30, LevelScene.FloorTop + 2)); // what a door would do; no script in the level calls it
		Host.Frame();
		Assert.True(house.gameObject.activeSelf && L.follow.clamped);
		Assert.Equal(new Vector3(400, 16), L.kade.transform.position);
		Assert.Equal(new Vector3(400, 20.81047f, -10), L.cam.transform.position);
		Host.SetAxis("Horizontal", -1);
		for (int i = 0; i < 120 && !text.content.activeSelf; i++) Host.Frame();
		Host.SetAxis("Horizontal", 0);
		Host.Run(0.5f);
		Assert.StartsWith("Ta", text.textBox.text);
		Assert.True(text.faceSprite.spriteName == "help" && text.buttons.activeSelf);
		Assert.Equal(new Vector3(400, 20.81047f, -10), L.cam.transform.position);
		Host.Tap(yes ? text.btYes : text.btNo);
		Assert.False(text.content.activeSelf || text.buttons.activeSelf);
		Assert.Equal(yes, radio.transform.parent == null);
		Assert.Equal(yes, radio.GetComponent<BoxCollider>().enabled);
		Host.Run(1.8f);
		Assert.InRange(L.kade.transform.position.x, 30, 34); // walked on for the tenth of a second before StopPlayer
		Assert.False(text.buttons.activeSelf);
		Assert.InRange(L.cam.transform.position.x, 29, 37); // put at the door, then following again
		Assert.False(L.player.acting || L.follow.clamped || farmer.gameObject.activeSelf);
		Host.Run(0.25f);
		Assert.True(farmer.gameObject.activeSelf);
		Assert.Equal("SOMEONE'S COMING!\nI'D BETTER LEAVE", text.speech.GetComponent<tk2dTextMesh>().text);
	}
}
