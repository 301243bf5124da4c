/*
 * Drives the screen grabber and four small tools of the game through the simulated host, one frame
 * at a time. GrabScene wires a grabber to a camera, a status bar holding one jump pad, and the end
 * screen's buttons. Grabs steps frames and spots each grab by that pad being hidden, and
 * EndScreenShare plays the end screen from thumbnail to enlarged view to the shared file. The grab
 * tests change Screen's size and put back 960x640 in finally, so later tests start from that size.
 * The last two tests read the profiler's logged report and the FPS counter, collector and rolling
 * counter components.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GrabToolsTests : PieceScene
{
	/// <summary>
	/// The jump pad the grabber hides while it captures; Grabs reads its hidden flag to spot each
	/// grab.
	/// </summary>
	tk2dJoystick pad;
	/// <summary>
	/// End screen content; EndScreenShare expects it hidden while the enlarged grab shows, and back
	/// after btBack.
	/// </summary>
	GameObject content;

	// The level camera with the screen grabber, the status bar with one pad, and the end screen's buttons.
	Screengrab GrabScene()
	{
		Add<Camera>(Obj("UICamera"));
		PauseMenu.Instance = Add<PauseMenu>(Obj("pause", root: true)); // the status bar only reads finished
		GameObject padGo = Obj("jumpJoystick", root: true);
		Add<tk2dUIItem>(padGo);
		Add<BoxCollider2D>(padGo);
		Add<tk2dSprite>(Obj("sprite", padGo.transform));
		pad = Add<tk2dJoystick>(padGo);
		padGo.SetActive(true);
		var bar = Add<StatusBar>(Obj("status", root: true));
		bar.jumpPad = pad;
		bar.gameObject.SetActive(true);
		GameObject cam = Cam();
		var grab = Add<Screengrab>(cam);
		grab._active = true;
		Set(grab, "hideControls", true);
		grab.statusBar = bar;
		grab.screengrabRenderer = Add<SpriteRenderer>(Obj("grab"));
		tk2dUIItem Button(string name) => Add<tk2dUIItem>(Obj(name));
		grab.btScreengrab = Button("btScreengrab");
		grab.btShare = Button("btShare");
		grab.btBack = Button("btBack");
		grab.btContinue = Button("btContinue");
		grab.btReplay = Button("btReplay");
		content = Obj("content");
		Set(grab, "endScreenContent", content);
		Set(grab, "bgSprite", Add<tk2dSlicedSprite>(Obj("bg")));
		// The camera that holds the grabber is switched on only after every field above has been
		// set.
		cam.SetActive(true);
		return grab;
	}

	// Runs up to that long, counting grabs by the pad hidden for one fixed step at each; returns their times.
	List<float> Grabs(float seconds, float stopAfter = 99)
	{
		var times = new List<float>();
		// Ends at the time limit or once stopAfter grabs are counted, so a caller can wait for
		// just the first grab.
		for (float end = Time.time + seconds; Time.time < end && times.Count < stopAfter;)
		{
			Host.Frame();
			// A frame with the pad shown is not a grab.
			if (!pad.hidden) continue;
			times.Add(Time.time);
			// Screenshot.png must already exist in dataPath on the first hidden frame.
			Assert.True(File.Exists(Path.Combine(dataPath, "Screenshot.png")));
			// The two extra frames step past the grab, hidden on the first and shown on the
			// second, so the loop never counts one grab twice.
			Host.Frame();
			Assert.True(pad.hidden);
			Host.Frame();
			Assert.False(pad.hidden);
		}
		return times;
	}

	// Thumbnail after LevelEnd, enlarged once the end screen's buttons show, then shared; returns the PNG's size.
	(int, int) EndScreenShare(Screengrab grab, float thumbScale, int grabWidth)
	{
		Messenger.Broadcast("LevelEnd");
		// One frame after LevelEnd the grab already sits on btScreengrab as a thumbnail at
		// thumbScale, its texture grabWidth wide.
		Host.Frame();
		Transform shot = grab.screengrabRenderer.transform;
		Assert.True(grab.hasScreengrab);
		Assert.Equal(grabWidth, grab.screengrabRenderer.sprite.texture.width);
		Assert.Equal(grab.btScreengrab.transform, shot.parent);
		Assert.Equal(thumbScale, shot.localScale.x, 3);
		// A tap before the end screen is shown and initialised changes nothing.
		Host.Tap(grab.btScreengrab);
		Assert.False(grab.btShare.gameObject.activeSelf); // buttons not shown yet
		// Show plus init stand for the end screen having appeared; only after both does a tap
		// enlarge the grab.
		grab.Show();
		grab.init = true;
		Host.Tap(grab.btScreengrab);
		// Enlarged, the grab leaves the button at scale 1.7 and only the share and back buttons
		// remain.
		Assert.True(shot.parent == null && shot.localScale.x == 1.7f);
		Assert.True(grab.btShare.gameObject.activeSelf && grab.btBack.gameObject.activeSelf);
		Assert.False(content.activeSelf || grab.btContinue.gameObject.activeSelf || grab.btReplay.gameObject.activeSelf);
		// Back returns the grab to its thumbnail on the button and brings the content and replay
		// button back.
		Host.Tap(grab.btBack);
		Assert.True(shot.parent == grab.btScreengrab.transform && content.activeSelf && grab.btReplay.gameObject.activeSelf);
		Assert.False(grab.btShare.gameObject.activeSelf);
		Host.Tap(grab.btScreengrab);
		Host.Tap(grab.btShare);
		// Sharing writes one file whose name ends in -Screenshot.png; Single fails on none or on
		// several.
		string shared = Directory.GetFiles(dataPath, "*-Screenshot.png").Single();
		// The share is checked through the recorded Android calls: a file URI of that path, a text
		// extra and startActivity.
		Assert.Contains(AndroidJavaObject.calls, c => c == "android.net.Uri.parse(file://" + shared + ")");
		Assert.Contains(AndroidJavaObject.calls, c => c.Contains("EXTRA_TEXT") && c.EndsWith("http://www.game.example)"));
		Assert.Contains(AndroidJavaObject.calls, c => c.Contains("startActivity"));
		byte[] png = File.ReadAllBytes(shared);
		// A PNG stores its width in bytes 16 to 19 and its height in 20 to 23, big-endian; 960
		// reads as 0, 0, 3, 192 since 3 * 256 + 192 = 960.
		return (png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
	}

	[Fact]
	public void Screengrab_AtMostTwoGrabsHidingPads_ThumbnailEnlargesAndShares()
	{
		Screen.width = 1280; Screen.height = 800; // larger than the camera's native 960x640: the whole capture is scaled down
		try
		{
			Screengrab grab = GrabScene();
			// Over 100 s exactly two grabs are expected: the first 14 to 25 s in, the next 15 to
			// 30 s after it.
			List<float> times = Grabs(100);
			Assert.Equal(2, times.Count);
			Assert.InRange(times[0], 14, 25);
			Assert.InRange(times[1] - times[0], 15, 30);
			// The 960 wide capture shows as a 0.8 thumbnail and is shared at 960x640.
			Assert.Equal((960, 640), EndScreenShare(grab, 0.8f, 960));
		}
		finally { Screen.width = 960; Screen.height = 640; }
	}

	[Fact]
	public void Screengrab_StopsWhenGameEnds_SmallScreenSharesDoubled()
	{
		Screen.width = 480; Screen.height = 320;
		try
		{
			Screengrab grab = GrabScene();
			// 26 s covers the 14 to 25 s window of the first grab, and stopAfter 1 ends the wait
			// there.
			Assert.Single(Grabs(26, 1));
			Messenger.Broadcast("GameOver", "dead");
			// 35 s is longer than the widest 30 s gap between grabs, so seeing none after GameOver
			// shows that grabbing stopped.
			Assert.Empty(Grabs(35));
			// The 480 wide capture shows as a 0.9 thumbnail and is shared at double size: 480 * 2
			// = 960 and 320 * 2 = 640.
			Assert.Equal((960, 640), EndScreenShare(grab, 0.9f, 480));
		}
		finally { Screen.width = 960; Screen.height = 640; }
	}

	[Fact]
	public void CodeProfiler_Every5sShowsShareTimePerFrameCallsPerFrameAndTimePerCall()
	{
		var log = new List<string>();
		// Debug's logger is swapped for the list so the report can be read; finally puts the old
		// one back.
		Action<string> old = Debug.logger;
		Debug.logger = log.Add;
		try
		{
			// The profiler times on the real clock, so only what holds at any machine speed is checked.
			var watch = Stopwatch.StartNew();
			// Frames run until the report appears, or until 10 s of real time pass.
			while (!log.Exists(l => l.Contains("Avg frame time")) && watch.ElapsedMilliseconds < 10000)
			{
				CodeProfiler.Begin("work");
				Thread.Sleep(10);
				CodeProfiler.End("work");
				CodeProfiler.Begin("quick"); // under a millisecond, counted as one
				CodeProfiler.End();
				Host.Frame();
			}
			// The report must not come before 5 s of real time.
			Assert.True(watch.ElapsedMilliseconds >= 5000);
			// One more frame lets the report reach the on-screen text.
			Host.Frame();
			string report = log.Single(l => l.Contains("Avg frame time"));
			Assert.Contains(report, GUI.lastText);
			// Word 3 of a line such as "Avg frame time 10.5ms, ..." is "10.5ms,", trimmed to 10.5.
			double avgFrame = double.Parse(report.Split(' ')[3].TrimEnd(',', 'm', 's'), CultureInfo.InvariantCulture);
			// Row finds the line starting with the label and a space, drops the label and parses
			// each column, trimming %, m and s.
			double[] Row(string label) => report.Split('\n').Single(l => l.StartsWith(label + " ")).Split(' ', StringSplitOptions.RemoveEmptyEntries)
				.Skip(1).Select(c => double.Parse(c.TrimEnd('%', 'm', 's'), CultureInfo.InvariantCulture)).ToArray();
			double[] work = Row("work"); // share of the interval in percent, ms per frame, calls per frame, ms per call
			// One call a frame makes ms per frame equal ms per call, and the 10 ms sleep sets a
			// floor under both.
			Assert.Equal(1, work[2]);
			Assert.Equal(work[1], work[3]);
			Assert.True(work[3] >= 10);
			// The share is ms per frame over the average frame time; for example 10.5 / 12 =
			// 0.875, shown as 87.5%.
			Assert.Equal(work[1] / avgFrame, work[0] / 100, 0.01);
			Assert.Equal(new[] { 1.0, 1.0 }, Row("quick")[2..]);
		}
		finally
		{
			Debug.logger = old;
			// Removes the __Profiler__ object so it does not outlive this test.
			UnityEngine.Object.DestroyImmediate(GameObject.Find("__Profiler__"));
		}
	}

	[Fact]
	public void FpsCounterColours_CollectorEveryFrameFreq_TextCounterRollsOnRealTime()
	{
		GameObject hud = Obj("hud", root: true);
		var fps = Add<tk2dTextMesh>(hud);
		Add<FPSCounter>(hud);
		Add<GarbageCollector>(hud).frameFreq = 3;
		GameObject counter = Obj("counter", root: true);
		var number = Add<tk2dTextMesh>(counter);
		var roll = Add<TextCounter>(counter);
		hud.SetActive(true);
		counter.SetActive(true);
		// CollectionCount(2) counts full collections, so the rise over half a second counts those
		// the collector forces every third frame.
		int collections = GC.CollectionCount(2);
		Host.Run(0.5f);
		Assert.InRange(GC.CollectionCount(2) - collections, 10, 14);
		// The rate is 1 / dt: 1 / 0.05 = 20 and 1 / 0.2 = 5. Each rate runs 1.5 s so the display
		// settles, turning green, yellow, then red as it falls.
		foreach (var (dt, text, colour) in new[] { (1 / 60f, "60.00 FPS", Color.green), (0.05f, "20.00 FPS", Color.yellow), (0.2f, "5.00 FPS", Color.red) })
		{
			Host.Run(1.5f, dt);
			Assert.Equal(text, fps.text);
			Assert.Equal(colour, fps.color);
		}

		// With timeScale 0 scaled time stands still, so any advance of the roll below must come
		// from real time.
		Time.timeScale = 0;
		roll.adding = true;
		// The shown number climbs from 10 a step at a time and stays at 15.
		roll.StartRoll(5, 10);
		Host.Frame();
		Assert.Equal("11", number.text);
		Host.Run(0.1f);
		Assert.Equal("12", number.text);
		Host.Run(0.5f);
		Assert.Equal("15", number.text);
		roll.adding = false;
		roll.StartRoll(12);
		Host.Run(0.5f);
		Assert.Equal("12", number.text);
	}
}
