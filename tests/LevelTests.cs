using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Issue 3 (level start, pause, game over, caught, chickens) and issue 6 (one test a job).
public class LevelTests : EngineTest
{
	static List<string> Heard(params string[] names)
	{
		var heard = new List<string>();
		foreach (string n in names) Messenger.AddListener(n, () => heard.Add(n));
		return heard;
	}

	// Loads the level, lets PauseMenu start it, shows the pads as a level controller does.
	static LevelScene Started(Action<LevelScene> setup = null, int crackers = 0)
	{
		Registry.language = "English";
		var L = LevelScene.Load(setup, crackers);
		Host.Run(0.4f);
		L.ShowControls();
		Host.Run(0.4f);
		return L;
	}

	static GameObject Thing(LevelScene L, string name, string tag, float x, float y, float w = 2, float h = 4, bool trigger = true)
	{
		GameObject go = L.Add(name, x, y);
		go.tag = tag;
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h); box.isTrigger = trigger;
		return go;
	}

	[Fact]
	public void LevelStartsThroughPauseMenu()
	{
		Registry.language = "English";
		var L = LevelScene.Load();
		Host.Frame();
		var heard = Heard("GameSetup", "GameStart");
		Assert.Equal("LOADING", L.loadScreen.text.text);
		Host.Run(0.3f);
		Assert.Equal(new[] { "GameSetup", "GameStart" }, heard);
		Assert.False(L.body.isKinematic);
		Host.Run(1f);
		Assert.False(L.loadScreen.gameObject.activeSelf);
		Host.SetAxis("Horizontal", 1);
		Host.Run(0.3f);
		Assert.True(L.body.velocity.x > 20 && L.kade.transform.position.x > 25);
	}

	[Fact]
	public void PauseGameStopsTimeAndResumeRestartsIt()
	{
		var L = Started();
		L.pauseMenu.PauseGame();
		Host.Frame();
		Assert.Equal(0, Time.timeScale);
		Assert.True(L.pausePanel.gameObject.activeSelf);
		float t = Time.time;
		Host.Run(0.5f);
		Assert.Equal(t, Time.time);
		Host.Tap(L.pausePanel.btResume);
		Assert.Equal(1, Time.timeScale);
		Assert.False(L.pauseMenu.paused || L.pausePanel.gameObject.activeSelf);
	}

	[Fact]
	public void FallingOutShowsTheDeathScreen()
	{
		var L = Started();
		L.kade.transform.position = new Vector3(20, -6);
		Host.Frame();
		Assert.True(L.deathScreen.gameObject.activeSelf);
		Assert.Equal("GAME\nOVER", L.deathScreen.title.text);
	}

	[Fact]
	public void CaughtPlayerEndsTheGame()
	{
		var L = Started();
		var heard = Heard("PlayerCaught");
		L.player.caught = true; // what Farmer.CatchPlayer sets
		Host.Run(0.5f);
		Assert.Single(heard);
		Assert.True(L.deathScreen.gameObject.activeSelf);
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
				GameObject c = Thing(l, "chicken", "Tame", 30 + 10 * i, LevelScene.FloorTop + 1, 1, 2, false);
				c.AddComponent<Rigidbody2D>();
				c.AddComponent<Chicken>();
			}
			GameObject cc = l.Add("chickenCounter", 10, 13, l.ui);
			l.Add<tk2dTextMesh>("count", 1, 0, cc); l.Add<tk2dSprite>("icon", 0, 0, cc);
			l.statusBar.chickenCounter = counter = cc.AddComponent<ChickenCounter>();
		});
		Assert.Equal("2", LevelScene.Get<tk2dTextMesh>(counter, "textField").text);
		Host.KeyDown("Fire1"); Host.Frame(); Host.KeyUp("Fire1");
		Host.Run(0.3f);
		Assert.Single(GameObject.FindGameObjectsWithTag("Tame"));
		Assert.Contains(GameObject.FindGameObjectsWithTag("Egg"), e => Mathf.Abs(e.transform.position.x - 30) < 1);
		Assert.Equal("1", LevelScene.Get<tk2dTextMesh>(counter, "textField").text);
	}
}
