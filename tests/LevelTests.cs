using System.Collections.Generic;
using UnityEngine;

public class LevelTests : EngineTest
{
	static List<string> Heard(params string[] names)
	{
		var heard = new List<string>();
		foreach (string n in names) Messenger.AddListener(n, () => heard.Add(n));
		return heard;
	}

	[Fact]
	public void LevelStartsThroughPauseMenu()
	{
		Registry.language = "English";
		var L = LevelScene.Load();
		Host.Frame();
		var heard = Heard("GameSetup", "GameStart");
		Assert.Equal("LOADING", L.loadScreen.text.text);
		Host.Run(0.4f);
		Assert.Equal(new[] { "GameSetup", "GameStart" }, heard);
		Host.Run(1f);
		Assert.False(L.loadScreen.gameObject.activeSelf);
		Assert.True(L.player.grounded);
		Host.SetAxis("Horizontal", 1);
		Host.Run(0.5f);
		Assert.True(L.body.velocity.x > 20, L.body.velocity.ToString());
		Assert.True(L.kade.transform.position.x > 25);
	}
}
