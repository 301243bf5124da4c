// The main menu scene (build index 0) as the scene would hold it: only the objects and inspector
// fields the menu's scripts look up or are given. Art is a blank sprite. No game logic here.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public static class MenuScene
{
	public const string Name = "MainMenu";

	// Registers the scene as build index 0; loading it (again) rebuilds it.
	public static void Register() => Host.RegisterScene(0, Name, Build);

	public static void Build()
	{
		roots.RemoveAll(r => r == null);
		// Roots are made inactive and switched on like a scene load: the registry and sounds first,
		// then the camera (whose MainMenu hides the dialog and credits), then the pages.
		var registry = Root("Registry");
		registry.AddComponent<Registry>();

		var sounds = Root("Sounds").AddComponent<Sounds>();
		sounds.menuMusic = Source("menuMusic", sounds.transform, music: true);
		sounds.itemPick = Source("itemPick", sounds.transform);
		sounds.click = Source("click", sounds.transform);
		sounds.cry = Source("cry", sounds.transform);

		var helper = Root("MessengerHelper");
		helper.AddComponent<MessengerHelper>();
		var ui = Root("tk2dUIManager");
		ui.AddComponent<tk2dUIManager>();
		var network = Root("NetworkManager");
		network.AddComponent<NetworkManager>();

		// Pages: main, levels, options in swipe order; reset below main, the exit dialog above it;
		// the credits ride left of main.
		var menu = Root("Menu");
		var main = Obj("main", menu.transform, 150, 30);
		var levels = Obj("levels", menu.transform, 200, 30);
		var options = Obj("optionsPage", menu.transform, 250, 30);
		var reset = Obj("resetPage", menu.transform, 150, -20);
		var dialog = Obj("exitDialog", menu.transform, 150, 80);

		var camObj = Root("tk2dCamera");
		camObj.tag = "MainCamera";
		camObj.transform.position = new Vector3(150, 30, -10);
		camObj.AddComponent<Camera>();
		camObj.AddComponent<tk2dCamera>();
		var cam = camObj.AddComponent<MainMenuCamera>();
		cam.mainTransform = main.transform;
		cam.minX = 10;
		cam.maxX = 400;
		var mm = camObj.AddComponent<MainMenu>();
		camObj.AddComponent<MainMenuSwipe>();
		mm.cam = cam;
		mm.main = main.transform;
		mm.levelWindow = levels;
		mm.exitDialogWindow = dialog;
		mm.pages = new[] { main, levels, options };

		// Overlays on the camera: logo, its background, the fader, the loading text, the language
		// screen, the credits.
		var credits = Obj("credits", camObj.transform, 0, 0);
		Text("creditsText", credits.transform, 0, 0, "THANK YOU FOR PLAYING");
		mm.credits = credits.transform;
		mm.logoBg = Obj("logoBg", camObj.transform, 0, 0, false).AddComponent<tk2dSlicedSprite>();
		mm.logoBg.color = Color.black;
		mm.logo = Obj("logo", camObj.transform, 0, 0, false).AddComponent<tk2dSprite>();
		mm.screenFader = Obj("screenFader", camObj.transform, 0, 0, false).AddComponent<tk2dSlicedSprite>();
		mm.screenFader.color = Color.black;
		mm.loadingText = Text("loadingText", camObj.transform, 0, 0);
		mm.loadingText.gameObject.SetActive(false);
		var language = Obj("languageScreen", camObj.transform, 0, 0, false);
		mm.languageScreen = language;
		mm.btEnglish = Button("English", language.transform, -8, 0, "ENGLISH", flat: false);
		mm.btSwahili = Button("Kiswahili", language.transform, 0, 0, "KISWAHILI", flat: false);
		mm.btFrench = Button("French", language.transform, 8, 0, "FRANÇAIS", flat: false);

		// Main page: play, options, reset, links; the egg count, egg stack and bike.
		var play = Button("play", main.transform, 0, 4, "", disabled: true).gameObject.AddComponent<PlayButton>();
		play.page = levels;
		play.mainMenu = mm;
		var optionsButton = Button("options", main.transform, -10, -4, "", disabled: true).gameObject;
		optionsButton.AddComponent<pagePicker>().page = options;
		optionsButton.AddComponent<btOptionsLanguage>();
		var resetButton = Button("reset", main.transform, 10, -4, "", disabled: true);
		resetButton.gameObject.AddComponent<pagePicker>().page = reset;
		Obj("eggCount", main.transform, -20, 10).AddComponent<EggCount>();
		Text("count", main.transform.Find("eggCount"), 0, 0);
		var stack = Obj("eggStack", main.transform, -18, -8).AddComponent<EggStack>();
		stack.currentStack = Enumerable.Range(1, 3).Select(i => Obj("egg" + i, stack.transform, 0, i).AddComponent<tk2dSprite>()).ToArray();
		mm.eggStack = stack.gameObject;
		mm.resetBike = Obj("bike", main.transform, -14, -8).AddComponent<HasBike>().gameObject;
		mm.resetBike.AddComponent<tk2dSprite>();

		var links = Obj("linksPanel", main.transform, 18, -10).AddComponent<LinkMenu>();
		links.btLinks = Button("links", main.transform, 20, -10, "LINKS", flat: false);
		links.btLinks.gameObject.AddComponent<BoxCollider2D>();
		links.btLinks.gameObject.AddComponent<tk2dSlicedSprite>();
		links.linkTransform = Obj("linkButtons", links.transform, 0, 0).transform;
		links.startX = 0;
		links.endX = -6;
		links.btFb = Link("facebook", links.linkTransform, 0, l => l.facebook = true);
		links.btGoogle = Link("store", links.linkTransform, 1, l => l.google = true);
		links.btUDK = Link("website", links.linkTransform, 2, l => l.obleto = true);

		// Level page: the three pickers, their notices and LevelScreen.
		var screen = levels.AddComponent<LevelScreen>();
		screen.mainMenu = mm;
		var tutorial = Picker("tutorial", levels.transform, -10, 1, mm, null);
		mm.btFarm = Picker("farmRush", levels.transform, 0, 2, mm, "farmRushNotice");
		mm.btBoss = Picker("finalFarm", levels.transform, 10, 3, mm, "finalFarmNotice");
		screen.btTutorialText = tutorial.label;
		screen.btFarmOneText = mm.btFarm.label;
		screen.btBossText = mm.btBoss.label;
		screen.farmOneNotice = mm.btFarm.notice.GetComponent<tk2dTextMesh>();
		screen.bossFarmNotice = mm.btBoss.notice.GetComponent<tk2dTextMesh>();
		var levelsBack = Button("levelsBack", levels.transform, -20, 12, "");
		levelsBack.gameObject.AddComponent<pagePicker>().page = main;
		screen.btBackText = Label(levelsBack);
		// The multiplayer page: host a local game, or join the one hosted on this device.
		var multiplayer = Obj("multiplayerPage", levels.transform, 0, -9);
		foreach (var picker in new[] { tutorial, mm.btFarm, mm.btBoss }) picker.multiplayerPage = multiplayer;
		Button("host", multiplayer.transform, -6, 0, "HOST").gameObject.AddComponent<StartMultiplayer>().hostGame = true;
		Button("join", multiplayer.transform, 6, 0, "JOIN").gameObject.AddComponent<StartMultiplayer>();

		// Options page: volume sliders with mutes and back, the language buttons.
		var volume = options.AddComponent<VolumeSlider>();
		volume.musicScroll = Scroll("musicVolume", options.transform, 6);
		volume.btMusicMute = Button("musicMute", options.transform, 12, 6, "MUTE");
		volume.FXScroll = Scroll("fxVolume", options.transform, 0);
		volume.btFXMute = Button("fxMute", options.transform, 12, 0, "MUTE");
		volume.btBack = Button("optionsBack", options.transform, -20, 12, "");
		volume.btBack.gameObject.AddComponent<pagePicker>().page = main;
		volume.btResetTextMesh = Label(resetButton);
		var languages = Obj("languageOptions", options.transform, 0, -8).AddComponent<languageOptions>();
		languages.titleText = Text("languageTitle", languages.transform, 0, 3);
		languages.btEnglish = Button("langEnglish", languages.transform, -8, 0, "ENGLISH");
		languages.btKiswahili = Button("langKiswahili", languages.transform, 0, 0, "KISWAHILI");
		languages.btFrench = Button("langFrench", languages.transform, 8, 0, "FRANÇAIS");

		// Reset page and exit dialog.
		var resetPage = reset.AddComponent<ResetPage>();
		resetPage.menu = mm;
		resetPage.mainTitle = Text("resetTitle", reset.transform, 0, 8);
		resetPage.subTitle = Text("resetSubtitle", reset.transform, 0, 5);
		resetPage.btYes = Button("resetYes", reset.transform, -6, -4, "");
		resetPage.btNo = Button("resetNo", reset.transform, 6, -4, "");
		resetPage.animSprite = Obj("kid", reset.transform, 0, 0).AddComponent<tk2dSpriteAnimator>();
		resetPage.animSprite.gameObject.AddComponent<tk2dSprite>();
		var exit = dialog.AddComponent<ExitDialog>();
		exit.menu = mm;
		exit.titleText = Text("exitTitle", dialog.transform, 0, 5);
		// The quit button is the dialog's yes: on the main page its escape would quit at once.
		exit.btYes = Button("exitYes", dialog.transform, -6, -4, "");
		exit.btYes.gameObject.AddComponent<QuitGame>();
		exit.btNo = Button("exitNo", dialog.transform, 6, -4, "");

		// Credits: the logo, the dog, the bike's spawn (hidden when the ride starts), the ground and
		// the bike. The bike rides left: the switch at 50 arms the camera clamp at 40 (the bike goes
		// behind) and the turn at 30, which sends it back right.
		mm.creditsLogo = Obj("creditsLogo", menu.transform, 0, 0, false);
		mm.creditsLogo.AddComponent<tk2dSprite>();
		mm.dog = Obj("dog", menu.transform, 50, 20);
		mm.bikeSpawn = Obj("bikeSpawn", menu.transform, 60, 20).transform;
		mm.bikeSpawn.gameObject.AddComponent<OnRide>();
		Obj("rideGround", menu.transform, 60, 19).AddComponent<BoxCollider2D>().size = new Vector2(200, 1);
		var bike = Obj("rideBike", menu.transform, 60, 20);
		bike.tag = "Player";
		bike.AddComponent<Rigidbody2D>();
		bike.AddComponent<BoxCollider2D>();
		bike.AddComponent<Renderer>();
		bike.AddComponent<tk2dSprite>();
		var kade = bike.AddComponent<KadeBike>();
		kade.bikeTransform = mm.bikeSpawn;
		mm.kadeBike = bike.transform;
		var clamp = Trigger<ClampCamera>("clampCamera", menu.transform, 40, false);
		clamp.cam = cam;
		clamp.kadeBike = kade;
		clamp.min = true;
		var turn = Trigger<TurnBike>("turnBike", menu.transform, 30, false);
		turn.clampCamera = clamp;
		turn.kadeBike = kade;
		turn.setDir = 1;
		var layer = Trigger<SetDefaultLayer>("setDefaultLayer", menu.transform, 50);
		layer.kadeBike = kade;
		layer.detectors = new[] { clamp.gameObject, turn.gameObject };

		foreach (var root in new[] { registry, sounds.gameObject, helper, ui, network, camObj, menu }) root.SetActive(true);
	}

	// The texts on screen: active text meshes in the camera's view ("(dim)" when faded).
	public static List<string> Texts() => OnScreen<tk2dTextMesh>().Where(t => t.text != "" && t.color.a > 0)
		.Select(t => t.text.Replace("\n", " ") + (t.color.a < 1 ? " (dim)" : "")).ToList();

	// The overlays on the camera that are not clear (logo, its background, the fader), by object name.
	public static List<string> Overlays() => Camera.main == null ? new List<string>() : Camera.main.GetComponentsInChildren<tk2dBaseSprite>()
		.Where(s => s.color.a > 0.01f).Select(s => s.name).ToList();

	// The buttons a finger can tap: on screen and taking presses.
	public static List<string> Buttons() => OnScreen<tk2dUIItem>().Where(i => i.Accepts).Select(i => i.name).ToList();

	// The UI item of the active object of that name, preferring one on screen.
	public static tk2dUIItem Item(string name) => OnScreen<tk2dUIItem>().Concat(Active<tk2dUIItem>()).FirstOrDefault(i => i.name == name);

	static IEnumerable<T> Active<T>() => roots.Where(r => r != null).SelectMany(r => r.GetComponentsInChildren<T>());

	static IEnumerable<T> OnScreen<T>() where T : Component
	{
		Camera cam = Camera.main;
		if (cam == null) return Enumerable.Empty<T>();
		// An opaque background on the camera (the logo's, the fader) covers the pages behind it.
		bool covered = cam.GetComponentsInChildren<tk2dSlicedSprite>().Any(s => s.color.a > 0.99f);
		return Active<T>().Where(c => !covered || c.GetComponentInParent<Camera>() == cam)
			.Where(c => { Vector3 v = cam.WorldToViewportPoint(c.transform.position); return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1; });
	}

	static readonly List<GameObject> roots = new List<GameObject>();

	static GameObject Root(string name)
	{
		var go = Obj(name, null, 0, 0, false);
		roots.Add(go);
		return go;
	}

	static GameObject Obj(string name, Transform parent, float x, float y, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		if (!active) go.SetActive(false);
		return go;
	}

	// A trigger box on the ride's line, with the script it runs.
	static T Trigger<T>(string name, Transform parent, float x, bool active = true) where T : Component
	{
		var go = Obj(name, parent, x, 20, active);
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		return go.AddComponent<T>();
	}

	static tk2dTextMesh Text(string name, Transform parent, float x, float y, string text = "")
	{
		var t = Obj(name, parent, x, y).AddComponent<tk2dTextMesh>();
		t.text = text;
		return t;
	}

	// A button with its label; flat buttons click and flash a clear background.
	static tk2dUIItem Button(string name, Transform parent, float x, float y, string label, bool flat = true, bool disabled = false)
	{
		var go = Obj(name, parent, x, y);
		var item = go.AddComponent<tk2dUIItem>();
		item.enabled = !disabled;
		if (label != null) Text(name + "Label", go.transform, 0, 0, label);
		if (flat)
		{
			Obj("bg", go.transform, 0, 0).AddComponent<tk2dSlicedSprite>().color = Color.clear;
			go.AddComponent<ClickSound>();
			go.AddComponent<FlatButton>();
		}
		return item;
	}

	static tk2dTextMesh Label(tk2dUIItem item) => item.transform.Find(item.name + "Label").GetComponent<tk2dTextMesh>();

	static AudioSource Source(string name, Transform parent, bool music = false)
	{
		var go = Obj(name, parent, 0, 0);
		var source = go.AddComponent<AudioSource>();
		var volume = go.AddComponent<SoundVolume>();
		volume.music = music;
		volume.fx = !music;
		return source;
	}

	static levelPicker Picker(string name, Transform parent, float x, int level, MainMenu menu, string notice)
	{
		var item = Button(name, parent, x, 0, "");
		var picker = item.gameObject.AddComponent<levelPicker>();
		picker.level = level;
		picker.mainMenu = menu;
		picker.label = Label(item);
		if (notice != null) picker.notice = Text(notice, parent, x, -4).gameObject;
		return picker;
	}

	static tk2dUIScrollbar Scroll(string name, Transform parent, float y)
	{
		var bar = Obj(name, parent, 0, y).AddComponent<tk2dUIScrollbar>();
		Text(name + "Label", bar.transform, -8, 0);
		return bar;
	}

	static WebsiteLink Link(string name, Transform parent, float y, System.Action<WebsiteLink> site)
	{
		var item = Button(name, parent, 0, y, null, flat: false);
		item.gameObject.AddComponent<BoxCollider2D>();
		item.gameObject.AddComponent<tk2dSprite>();
		var link = item.gameObject.AddComponent<WebsiteLink>();
		link.button = item;
		site(link);
		return link;
	}
}
