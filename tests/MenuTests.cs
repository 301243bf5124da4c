/*
 * Launches the menu scene through Host and checks the main menu: choosing a language, moving
 * between pages, unlocking levels, the volume sliders, reset, the link buttons, the credits ride
 * and the multiplayer buttons. Saved settings go through the Prefs alias and are still there on a
 * later Launch, so a second Launch within one test stands for reopening the app. The helpers find
 * objects by name to tap them, press keys or read their text and alpha. Target reports the page
 * the camera is heading to, which changes as soon as a button is tapped, while the camera's
 * position changes over the following seconds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Prefs = PreviewLabs.PlayerPrefs;

// The main menu's jobs, driven through the example's menu scene.
public class MenuTests : EngineTest
{
	/// <summary>
	/// xUnit makes a new instance for each Fact, so this runs before every test and clears the
	/// static flags a previous test may have set.
	/// </summary>
	public MenuTests()
	{
		MainMenu.init = false;
		Registry.language = "";
		Registry.showCredits = Registry.GoToLevels = false;
	}

	// A launch of the app: the first scene opens; the saved language skips the language screen.
	static void Launch(string language = null, bool newSession = true)
	{
		if (language != null) { Prefs.SetBool("setLanguage", true); Prefs.SetString("Language", language); Prefs.Flush(); }
		if (newSession) { Host.Reset(); MainMenu.init = false; }
		MenuScene.Register();
		Host.LoadFirstLevel(0);
		Host.Frame();
		if (language != null) Host.Run(3);
	}

	static MainMenu Menu => GameObject.Find("tk2dCamera").GetComponent<MainMenu>();
	static GameObject Find(string name) => GameObject.Find(name);
	static string Text(string name) => Find(name).GetComponent<tk2dTextMesh>().text;
	static void Tap(string name) => Host.Tap(MenuScene.Item(name));
	static void Key(string key) { Host.KeyDown(key); Host.Frame(); Host.KeyUp(key); Host.Frame(); }
	/// <summary>
	/// Set at the moment of a tap, while the camera itself moves over the following seconds.
	/// </summary>
	static Transform Target => Find("tk2dCamera").GetComponent<MainMenuCamera>().target;
	static float Alpha(string name) => Find(name).GetComponent<tk2dBaseSprite>().color.a;

	[Fact]
	public void FirstLaunchAsksForTheLanguageAndRelabelsEveryScreen()
	{
		Launch();
		Assert.True(Find("logo") && Find("logoBg"));
		Assert.Null(Find("languageScreen"));
		// The logo shows first; the language screen is not up at 1.7 s but is by 2.2 s, with three
		// buttons and play disabled.
		Host.Run(1.7f);
		Assert.Null(Find("languageScreen"));
		Host.Run(0.5f);
		Assert.Equal(new[] { "English", "Kiswahili", "French" }, MenuScene.Buttons());
		Assert.False(Find("play").GetComponent<tk2dUIItem>().enabled);

		Tap("Kiswahili");
		Host.Run(1);
		Assert.Null(Find("languageScreen"));
		// The Kiswahili button stores the language as "Swahili".
		Assert.Equal("Swahili", Registry.language);
		// Labels on every page are relabelled, not only those on the visible screen.
		Assert.Equal(new[] { "CHEZA", "CHAGUO", "JIFUNZE KUCHEZA", "RUDI", "Sauti Ya Mziki", "ANZA UPYA?", "ANZA UPYA", "Lugha" },
			new[] { "playLabel", "optionsLabel", "tutorialLabel", "levelsBackLabel", "musicVolumeLabel", "resetTitle", "resetLabel", "languageTitle" }.Select(Text));
		Assert.Equal("SUBIRI KIDOGO", Menu.loadingText.text);
		Assert.True(Find("play").GetComponent<tk2dUIItem>().enabled);
		Assert.True(Sounds.Instance.menuMusic.isPlaying);
		// Escape opens the exit dialog, whose title is relabelled too.
		Key("escape");
		Assert.Equal("TOKA MCHEZO?", Text("exitTitle"));

		// The options page's language buttons relabel at once and save the choice.
		Tap("langFrench");
		Assert.Equal(new[] { "JOUER", "RETOUR", "QUITTER LE JEU?" }, new[] { "playLabel", "levelsBackLabel", "exitTitle" }.Select(Text));

		// Relaunching reads the saved French, so the language screen is skipped.
		Launch();
		Assert.Equal("French", Registry.language);
		Host.Run(3);
		Assert.Null(Find("languageScreen"));
		Assert.Equal("JOUER", Text("playLabel"));
		Assert.Contains("play", MenuScene.Buttons());

		// A first launch closed on the language screen saved no language: English.
		Prefs.DeleteAll();
		Prefs.Flush();
		Launch();
		Launch();
		Host.Run(3);
		Assert.Equal("PLAY", Text("playLabel"));
	}

	[Fact]
	public void PagesFollowButtonsSwipesAndEscape()
	{
		Launch("English");
		Tap("play");
		// Target changes at once, while the camera is still between x 151 and 199 at 0.3 s and
		// reaches 200 by 2 s.
		Assert.Equal("levels", Target.name);
		Host.Run(0.3f);
		float x = Find("tk2dCamera").transform.position.x;
		Assert.InRange(x, 151, 199);
		Host.Run(2);
		Assert.Equal(200, Find("tk2dCamera").transform.position.x, 1);
		Tap("levelsBack");
		Assert.Equal("main", Target.name);
		Tap("options");
		Assert.Equal("optionsPage", Target.name);

		// Buttons click and flash.
		var back = MenuScene.Item("optionsBack");
		// Stopped first, so the isPlaying check below shows that the press started the click.
		Sounds.Instance.click.Stop();
		Host.Press(back);
		Host.Frame();
		Assert.True(Sounds.Instance.click.isPlaying);
		// While pressed the button's background flashes to an alpha of 0.2 to 0.3, and it is back
		// to 0 half a second after release.
		Assert.InRange(back.transform.Find("bg").GetComponent<tk2dSlicedSprite>().color.a, 0.2f, 0.3f);
		Host.Release(back);
		Host.Run(0.5f);
		Assert.Equal(0, back.transform.Find("bg").GetComponent<tk2dSlicedSprite>().color.a);
		Assert.Equal("main", Target.name);

		// A drag over 60 px shows the next or previous page, held at both ends.
		string[] Swipe(params float[] dx) => dx.Select(d =>
		{
			Host.Touch(new Vector2(480, 300), TouchPhase.Began); Host.Frame();
			Host.Touch(new Vector2(480 + d, 300), TouchPhase.Moved); Host.Frame();
			Host.Touch(new Vector2(480 + d, 300), TouchPhase.Ended); Host.Frame();
			return Target.name;
		}).ToArray();
		// From main, +100 stays on main (the end), 40 is under the threshold, three -100 swipes
		// reach levels and then optionsPage and stay there, and +100 goes back to levels.
		Assert.Equal(new[] { "main", "main", "levels", "optionsPage", "optionsPage", "levels" }, Swipe(100, 40, -100, -100, -100, 100));

		// Escape goes from a page back to main, and from main opens the exit dialog.
		Key("escape");
		Assert.Equal("main", Target.name);
		Key("escape");
		Assert.Equal("exitDialog", Target.name);
		Assert.Equal("QUIT GAME?", Text("exitTitle"));
		Tap("exitNo");
		Assert.Equal("main", Target.name);
		Key("escape");
		Assert.Equal("exitDialog", Target.name);
		Tap("exitNo");
		Tap("play");
		Key("escape");
		Assert.Equal("main", Target.name);
		// Escape from levels only returns to main; quitting needs exitYes.
		Assert.False(Application.quitRequested);
		Key("escape");
		Host.Tap(Find("exitYes").GetComponent<tk2dUIItem>());
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void LevelsOpenBySavedProgressAndLoadAfterTheFade()
	{
		Launch("French");
		Tap("play");
		// A half-alpha label marks a locked level, and both notices are present.
		Assert.Equal(0.5f, Find("farmRushLabel").GetComponent<tk2dTextMesh>().color.a);
		Assert.True(Find("farmRushNotice") && Find("finalFarmNotice"));
		Assert.Equal("COLLECTER 10 OEUFS\nPOUR DÉVERROUILLER", Text("finalFarmNotice"));
		object missing = null;
		// Records the index of any level load Host cannot find, which shows which level was
		// requested.
		Host.missingLevel = l => missing = l;
		Tap("farmRush");
		Tap("finalFarm");
		Host.Run(1);
		Assert.Null(Find("screenFader"));
		// Taps on locked levels start no fade and no load.
		Assert.Null(missing);
		Tap("tutorial");
		Host.Run(0.4f);
		// Tutorial requests level 1 within 0.4 s.
		Assert.Equal(1, missing);

		// With the unlock flag and 10 eggs saved, both notices are gone after relaunch and the
		// final farm label is at full alpha.
		Prefs.SetBool("Level2Unlocked", true);
		Prefs.SetInt("Eggs", 10);
		Prefs.SetFloat("MusicVolume", 1);
		Prefs.Flush();
		Launch("French");
		Assert.Null(Find("farmRushNotice"));
		Assert.Null(Find("finalFarmNotice"));
		Assert.Equal(1, Find("finalFarmLabel").GetComponent<tk2dTextMesh>().color.a);

		missing = null;
		Host.missingLevel = l => missing = l;
		Tap("farmRush");
		Assert.True(Find("screenFader"));
		Host.Run(0.2f);
		Assert.Equal("CHARGEMENT", Text("loadingText"));
		// During the fade the loading text shows and the music is fading down; level 2 is
		// requested only after 0.4 s.
		Assert.InRange(Sounds.Instance.menuMusic.volume, 0.1f, 0.9f);
		Assert.Null(missing);
		Host.Run(0.2f);
		Assert.Equal(2, missing);
	}

	[Fact]
	public void VolumesFollowTheSlidersAndAreSavedOnBack()
	{
		Launch("English");
		Host.Run(2);
		// With no saved volume the menu music is at 0.
		Assert.Equal(0, Sounds.Instance.menuMusic.volume);
		Tap("options");
		Host.Scroll(Find("musicVolume").GetComponent<tk2dUIScrollbar>(), 0.8f);
		Host.Scroll(Find("fxVolume").GetComponent<tk2dUIScrollbar>(), 0.3f);
		Host.Frame();
		// The sliders apply at once to music and effects sources, and fxMute sets the effects
		// volume to 0.
		Assert.Equal(0.8f, Sounds.Instance.menuMusic.volume);
		Assert.Equal(0.3f, Sounds.Instance.cry.volume);
		Tap("fxMute");
		Assert.Equal(0, Sounds.Instance.click.volume);
		// Nothing is saved until optionsBack is tapped.
		Assert.False(Prefs.HasKey("MusicVolume"));
		Tap("optionsBack");
		Assert.Equal(0.8f, Prefs.GetFloat("MusicVolume"));

		Launch();
		// Relaunching reads 0.8 for music and 0 for effects, so the mute was saved too.
		Assert.Equal((0.8f, 0f), (Registry.Instance.musicVol, Registry.Instance.FXVol));
		Host.Run(3.5f);
		// The music fades in: between 0.1 and 0.7 at 3.5 s, and at 0.8 by 5 s.
		Assert.InRange(Sounds.Instance.menuMusic.volume, 0.1f, 0.7f);
		Host.Run(1.5f);
		Assert.Equal(0.8f, Sounds.Instance.menuMusic.volume);
		Assert.Equal(0, Sounds.Instance.itemPick.volume);
	}

	[Fact]
	public void ResetDeletesProgressButKeepsTheLanguage()
	{
		Prefs.SetInt("Eggs", 25);
		Prefs.SetBool("HasBike", true);
		Prefs.SetBool("Level2Unlocked", true);
		Launch("French");
		Host.LoadLevel(0);
		Host.Frame();
		Assert.Equal(new[] { "play", "options", "reset", "links" }, MenuScene.Buttons());
		Assert.Equal(new[] { "JOUER", "REGLAGES", "RAZ JEU" }, new[] { "playLabel", "optionsLabel", "resetLabel" }.Select(Text));
		// With 25 eggs and the bike saved, egg1, egg2 and the bike are lit and egg3 is not.
		Assert.Equal(new[] { 1f, 1f, 0f, 1f }, new[] { "egg1", "egg2", "egg3", "bike" }.Select(Alpha));
		Assert.Equal("25", Text("count"));
		Tap("reset");
		Assert.Equal("resetPage", Target.name);
		Tap("resetNo");
		Assert.Equal("main", Target.name);
		Tap("reset");
		Tap("resetYes");
		// Confirming shows the done texts, plays the cry, removes Eggs but keeps Language, zeroes
		// the count and disables every button.
		Assert.Equal(("JEU RAZ", "PROGRES ENLEVE"), (Text("resetTitle"), Text("resetSubtitle")));
		Assert.True(Sounds.Instance.cry.isPlaying);
		Assert.Null(Find("resetYes"));
		Assert.False(Prefs.HasKey("Eggs"));
		Assert.Equal("French", Prefs.GetString("Language"));
		Assert.Equal("0", Text("count"));
		Assert.Empty(MenuScene.Buttons());
		Host.Run(1);
		// The icons fade out within 1 s; about 3 s after the reset the menu returns to main with
		// the level notice back.
		Assert.Equal(new[] { 0f, 0f, 0f }, new[] { "egg1", "egg2", "bike" }.Select(Alpha));
		Assert.Equal("resetPage", Target.name);
		Host.Run(2);
		Assert.Equal("main", Target.name);
		Assert.True(Find("farmRushNotice"));
		Host.Run(0.6f);
		// 0.6 s later the reset page's title and buttons are restored.
		Assert.Equal("RAZ JEU?", Text("resetTitle"));
		Assert.True(Find("resetYes") && Find("resetNo"));

		// Relaunching still skips the language screen, because the language survived the reset.
		Launch();
		Host.Run(2.5f);
		Assert.Null(Find("languageScreen"));
		Assert.Equal("French", Registry.language);
	}

	[Fact]
	public void LinksSlideOutThenOpenTheirAddresses()
	{
		Launch("English");
		string[] links = { "facebook", "store", "website" };
		Tap("links");
		// Links cannot be tapped while sliding out; after 0.6 s they can, and the container sits
		// at x -6.
		Assert.Empty(MenuScene.Buttons().Intersect(links));
		Host.Run(0.6f);
		Assert.Equal(links, MenuScene.Buttons().Intersect(links));
		Assert.Equal(-6, Find("linkButtons").transform.localPosition.x, 3);
		foreach (string l in links) Tap(l);
		// Each link button opens a different address.
		Assert.Equal(3, Application.openedUrls.Distinct().Count());
		Assert.Contains("facebook", Application.openedUrls[0]);
		// Tapping links again slides them back to x 0 and disables them; a GameStart broadcast
		// also disables them.
		Tap("links");
		Assert.Empty(MenuScene.Buttons().Intersect(links));
		Host.Run(0.7f);
		Assert.Equal(0, Find("linkButtons").transform.localPosition.x, 3);
		Tap("links");
		Host.Run(0.7f);
		Messenger.Broadcast("GameStart");
		Assert.Empty(MenuScene.Buttons().Intersect(links));

		// The other link button opens the store page (or the studio's site), once activated.
		var go = new GameObject("google");
		// Unity calls Awake and OnEnable only when an object becomes active, so these run after
		// button and google are set.
		go.SetActive(false);
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<tk2dSprite>();
		var google = go.AddComponent<Google>();
		google.button = go.AddComponent<tk2dUIItem>();
		google.google = true;
		go.SetActive(true);
		Host.Tap(google.button);
		// Before Activate a tap opens nothing, and the count stays at 3.
		Assert.Equal(3, Application.openedUrls.Count);
		google.Activate();
		Host.Tap(google.button);
		Assert.StartsWith("https://play.google.com/store/apps/details?id=", Application.openedUrls[3]);
	}

	[Fact]
	public void CreditsRideEndsOnTheCreditsPage()
	{
		Launch("English");
		// Set before reloading the menu, so it opens on the credits ride instead of main.
		Registry.showCredits = true;
		Host.LoadLevel(0);
		Host.Frame();
		var bike = Find("rideBike");
		var cam = Find("tk2dCamera").GetComponent<MainMenuCamera>();
		void Swipe() { Host.Touch(new Vector2(480, 300), TouchPhase.Began); Host.Frame(); Host.Touch(new Vector2(380, 300), TouchPhase.Moved); Host.Frame(); }

		Assert.Null(Find("main"));
		Assert.Null(Find("credits"));
		Assert.True(Find("creditsLogo"));
		// The camera starts at (70, 44) and is at (60, 20) by 8.1 s; the logo is gone and
		// bikeSpawn shows briefly.
		Assert.Equal((70f, 44f), (cam.transform.position.x, cam.transform.position.y));
		Host.Run(8.1f);
		Assert.Equal(60, cam.transform.position.x, 2);
		Assert.Equal(20, cam.transform.position.y, 2);
		Assert.Null(Find("creditsLogo"));
		Assert.True(Find("bikeSpawn"));
		Host.Run(0.3f);
		Assert.Null(Find("bikeSpawn"));
		Host.Run(1.3f);
		// The camera's minX becomes 40, and the bike draws on BgElements until the turn.
		Assert.Equal(40, cam.minX);
		Assert.Equal("BgElements", bike.GetComponent<Renderer>().sortingLayerName);
		Host.Run(0.5f);
		Assert.Null(Find("turnBike"));
		// After turnBike the bike draws on Default and moves right.
		Assert.Equal("Default", bike.GetComponent<Renderer>().sortingLayerName);
		Assert.True(bike.GetComponent<Rigidbody2D>().velocity.x > 0);
		Host.Run(1.5f);
		Assert.Equal(20, bike.transform.position.y, 1);
		Key("escape");
		Swipe();
		// Escape and swipes are ignored during the ride, and Target stays on rideBike.
		Assert.Equal("rideBike", Target.name);
		Host.Run(1.8f);
		Assert.True(Find("credits"));
		Assert.Equal("THANK YOU FOR PLAYING", Text("creditsText"));
		// Escape closes the credits and returns to main, where the bike is gone and the egg stack
		// is present.
		Key("escape");
		Assert.Null(Find("credits"));
		Assert.Equal("main", Target.name);
		Assert.True(Find("bike") == null && Find("eggStack"));
		Host.Run(1);
		// A second later the main buttons and swipes work again, as does relabelling from options.
		Assert.Equal(new[] { "play", "options", "reset", "links" }, MenuScene.Buttons());
		Swipe();
		Assert.Equal("levels", Target.name);
		Tap("options");
		Tap("langFrench");
		Assert.Equal(new[] { "JOUER", "REGLAGES", "RAZ JEU" }, new[] { "playLabel", "optionsLabel", "resetLabel" }.Select(Text));
		var end = new GameObject("levelEnd") { tag = "LevelEnd" }; // a level end in its way turns the bike back
		end.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);
		end.transform.position = bike.transform.position + new Vector3(8, 0);
		Host.Run(1);
		// After the level end, the bike's x velocity is negative.
		Assert.True(bike.GetComponent<Rigidbody2D>().velocity.x < 0);
	}

	[Fact]
	public void MultiplayerButtonsHostAndJoinOnThisMachine()
	{
		Launch("English");
		// Listening on port 0 makes the OS choose a free port; stopping the listener frees it for
		// NetworkManager.
		var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		free.Start();
		int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		NetworkManager.singleton.networkPort = port;
		Tap("play");
		// Tapped twice; the first recorded event must be the host listening on the chosen port.
		Tap("host");
		Tap("host");
		Assert.Equal($"host listening on 127.0.0.1:{port}", NetworkManager.events[0]);
		int hosted = NetworkManager.events.Count;
		Tap("join");
		// Two join taps must add exactly one client event after the host's.
		Tap("join");
		Assert.Equal(new[] { $"client connected to localhost (127.0.0.1:{port})" }, NetworkManager.events.Skip(hosted));
		// DestroyImmediate removes the singleton at once rather than at the end of the frame.
		Object.DestroyImmediate(NetworkManager.singleton.gameObject);
	}
}
