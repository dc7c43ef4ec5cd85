/*
 * Drives levels through LevelScene and Host frames of 1/30 s, and checks what Gameplay shows,
 * counts, saves and asks the ads for. Each test opens a level with Open, which wipes PlayerPrefs,
 * routes scene loads to LevelScene.Build and runs one frame. Time then advances only in whole
 * frames through Frames and Wait, so timing assertions fall on frame boundaries, checked just
 * before and just after each expected moment. Gameplay's statics, Time.timeScale and the scene are
 * shared, so tests run one at a time, and one test swaps in a hand-built configuration that it
 * resets in finally.
 */
using System;
using System.IO;
using System.Linq;
using MadLevelManager;
using UnityEngine;
using Xunit;

// The scripts share static state (Gameplay's statics, PlayerPrefs, Time, the scene).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests {
	// Opens a level from a clean scene and clean PlayerPrefs, as its icon on the level select would,
	// and runs its first frame.
	static LevelScene Open(string name) {
		PlayerPrefs.DeleteAll();
		// Assigned on each open so that every load, including loads that buttons start, builds a
		// LevelScene whatever callback was set before.
		Host.sceneLoaded = LevelScene.Build;
		MadLevel.LoadLevelByName(name);
		// This frame runs Start on the objects just built.
		Frames(1);
		return LevelScene.current;
	}

	static void Frames(int count) {
		for (int i = 0; i < count; i++) {
			Host.Frame(1f / 30);
		}
	}

	static void Wait(float seconds) {
		// Rounds to frames: Wait(9.9f) runs 297 frames and Wait(0.1f) runs 3.
		Frames((int)Math.Round(seconds * 30));
	}

	static void Park(LevelScene level) {
		Assert.True(level.Park());
		// Twenty-five frames on a shown spot is what the parking test shows is needed to count one
		// park.
		Frames(25);
	}

	static int[] Shown(GameObject[] objects) {
		return Enumerable.Range(0, objects.Length).Where(i => objects[i].activeSelf).ToArray();
	}

	static string Output(Action action) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			action();
		}
		finally {
			// Restored in finally, so a throwing action still leaves the console as it was.
			Console.SetOut(console);
		}
		return output.ToString();
	}

	[Fact]
	public void LevelStartShowsTheBusAndTheFirstStepAndAsksForTheLoadingAd() {
		LevelScene level = Open("Level 2");
		Assert.True(level.bus.activeSelf && level.gameplay.Cameras[0].activeSelf && level.gameplay.maps[0].activeSelf);
		Assert.Equal(new[] { 0, 3 }, Shown(level.civilians));
		Assert.Equal(new[] { 0 }, Shown(level.spots));
		Assert.Empty(Shown(level.drops));
		Assert.False(level.gameplay.success.enabled || level.gameplay.failed.enabled || level.gameplay.paused.enabled);
		Assert.Equal(new[] { "loading" }, level.ads.shown);

		GameDataExample.EnableCoinsBoost();
		// Reloads the same scene by its index and expects no loading ad to be asked for
		// afterwards.
		Application.LoadLevel(Application.loadedLevel);
		Frames(1);
		Assert.Empty(LevelScene.current.ads.shown);
	}

	[Fact]
	public void ParkingFillsTheBarOver25FramesThenCountsOnePark() {
		LevelScene level = Open("Level 1");
		Assert.True(level.Park());
		// The bar fills frame by frame: after 24 frames the park is not counted yet, and the 25th
		// frame counts it.
		Frames(24);
		Assert.Equal(0, Gameplay.count);
		Frames(1);
		Assert.Equal(1, Gameplay.count);
		Assert.True(Gameplay.park);
		Assert.False(level.spots[0].activeSelf);
		Assert.Equal(RigidbodyConstraints.FreezeAll, level.bus.GetComponent<Rigidbody>().constraints);
		Assert.False(level.parking.bar.gameObject.activeSelf);
		// The bar stays hidden for 9.9 s and is back after 0.1 s more, about 300 frames after the
		// park.
		Wait(9.9f);
		Assert.False(level.parking.bar.gameObject.activeSelf);
		Wait(0.1f);
		Assert.True(level.parking.bar.gameObject.activeSelf);

		Assert.True(level.Park());
		Frames(12);
		Assert.True(level.parking.bar.fillAmount > 0.4f);
		// Moving the wheels off the spot after 12 frames empties the bar and leaves the count at
		// 1.
		level.PutWheelsOn(level.road);
		Frames(1);
		Assert.Equal(0, level.parking.bar.fillAmount);
		Assert.Equal(1, Gameplay.count);
	}

	[Fact]
	public void TwoParkLevelEndsWithSuccessAndOneAwardAndThreeParkLevelWaitsForTheThird() {
		LevelScene level = Open("Level 1");
		Park(level);
		Assert.Equal(new[] { 1 }, Shown(level.spots));
		// The bus stays frozen for 6 s after a park and is free again at the end of that time.
		Wait(5.9f);
		Assert.Equal(RigidbodyConstraints.FreezeAll, level.bus.GetComponent<Rigidbody>().constraints);
		Wait(0.1f);
		Assert.Equal(RigidbodyConstraints.None, level.bus.GetComponent<Rigidbody>().constraints);
		Park(level);
		Assert.Equal(new[] { 0 }, Shown(level.drops));
		Assert.Empty(Shown(level.spots));
		// Success and completion come 2 s after the last park, not before.
		Wait(1.9f);
		Assert.False(level.gameplay.success.enabled || MadLevelProfile.IsCompleted("Level 1"));
		Wait(0.1f);
		Assert.True(level.gameplay.success.enabled);
		Assert.True(MadLevelProfile.IsCompleted("Level 1"));
		Wait(5);
		// The timer starts at 150, so this quick run falls in the 1500 band, the same award the
		// score test gives for 131 s left.
		Assert.Equal(1500, PlayerPrefs.GetInt("Totalscore"));
		Assert.Equal("1500", level.gameplay.successScore.text);

		level = Open("Level 5");
		Park(level);
		// Level 5 needs three parks; after the second, one more spot is shown and no passengers
		// drop yet.
		Wait(6);
		Assert.Equal(new[] { 0, 2 }, Shown(level.civilians));
		Park(level);
		Assert.Equal(new[] { 2 }, Shown(level.spots));
		Assert.Empty(Shown(level.drops));
		Assert.False(MadLevelProfile.IsCompleted("Level 5"));
		Wait(6);
		Park(level);
		Assert.Equal(new[] { 0, 1, 3 }, Shown(level.drops));
		Wait(2);
		Assert.True(level.gameplay.success.enabled);
		Assert.True(MadLevelProfile.IsCompleted("Level 5"));

		// A collision in the two seconds before success fails the level: no completion, no award.
		level = Open("Level 1");
		Park(level);
		Wait(6);
		Park(level);
		level.Hit(level.enemy);
		Wait(3);
		Assert.True(level.gameplay.failed.enabled);
		Assert.False(level.gameplay.success.enabled || MadLevelProfile.IsCompleted("Level 1"));
		Assert.Equal(0, PlayerPrefs.GetInt("Totalscore"));
	}

	[Fact]
	public void ScoreAwardFollowsTheSecondsLeft() {
		LevelScene level = Open("Level 1");
		// Pairs lie on either side of the award steps, for example 71 s gives 1000 and 70 s gives
		// 800.
		foreach ((float secondsLeft, int award) in new[] { (131f, 1500), (111f, 1300), (91f, 1200), (71f, 1000), (70f, 800) }) {
			int before = PlayerPrefs.GetInt("Totalscore");
			level.gameplay.myTimer = secondsLeft;
			// Setting the static flag skips the parks, and 2.1 s covers the two-second wait before
			// the award.
			Gameplay.levelComplete = true;
			Wait(2.1f);
			Assert.Equal(before + award, PlayerPrefs.GetInt("Totalscore"));
		}
	}

	[Fact]
	public void CountdownShowsFlooredSecondsAndFailsOnceBelowZero() {
		LevelScene level = Open("Level 1");
		level.gameplay.myTimer = 0.5f;
		// One frame leaves about 0.47 s, which floors to "0". Fifteen more frames go below zero
		// and floor to "-1".
		Frames(1);
		Assert.Equal("0", level.gameplay.TxtTimer.text);
		Assert.False(level.gameplay.failed.enabled);
		Frames(15);
		Assert.Equal("-1", level.gameplay.TxtTimer.text);
		Assert.True(level.gameplay.failed.enabled);
		Assert.Equal(0, Time.timeScale);
		Frames(30);
		// Thirty more frames still hold just one "fail" request, so the fail ad is asked for once.
		Assert.Single(level.ads.shown, "fail");
	}

	[Fact]
	public void CollisionsFailTheLevelUnlessACivilianBoardsDuringAPark() {
		LevelScene level = Open("Level 1");
		level.Hit(level.enemy);
		Frames(1);
		Assert.True(level.gameplay.failed.enabled);
		Wait(1.9f);
		Assert.Equal(1, Time.timeScale);
		Wait(0.1f);
		// The failed canvas shows at once, but time stops only 2 s later.
		Assert.Equal(0, Time.timeScale);

		level = Open("Level 1");
		level.Hit(level.civilians[0]);
		Frames(1);
		Assert.False(level.civilians[0].activeSelf);
		Assert.True(level.gameplay.failed.enabled);

		level = Open("Level 1");
		Park(level);
		// The same civilian hit right after a park hides the civilian without failing the level.
		level.Hit(level.civilians[0]);
		Frames(1);
		Assert.False(level.civilians[0].activeSelf);
		Assert.False(level.gameplay.failed.enabled);
	}

	[Fact]
	public void CivilianWalksToTheBusAfterAParkAndDropPassengerHidesAtItsTarget() {
		LevelScene level = Open("Level 1");
		Vector3 start = level.civilians[0].transform.position;
		Frames(1);
		Assert.Equal("Idle", level.civilians[0].GetComponent<Animator>().state);
		Assert.Equal(start, level.civilians[0].transform.position);
		Park(level);
		Frames(1);
		Assert.Equal("Walk", level.civilians[0].GetComponent<Animator>().state);
		Transform target = level.civilians[0].GetComponent<WalkCivilian>().target[0];
		Assert.True(Vector3.Distance(level.civilians[0].transform.position, target.position) < Vector3.Distance(start, target.position));

		level.drops[0].SetActive(true);
		// A drop passenger shown by hand hides between 1.4 s and 1.6 s later.
		Wait(1.4f);
		Assert.True(level.drops[0].activeSelf);
		Wait(0.2f);
		Assert.False(level.drops[0].activeSelf);
	}

	[Fact]
	public void ButtonsPauseResumeRestartLeaveSwitchCameraAndRate() {
		LevelScene level = Open("Level 1");
		Gameplay gameplay = level.gameplay;
		gameplay.pause();
		Assert.True(gameplay.paused.enabled);
		Assert.Equal(0, Time.timeScale);
		gameplay.Resume();
		Assert.False(gameplay.paused.enabled);
		Assert.Equal(1, Time.timeScale);

		gameplay.ChangeCamera();
		// Two frames let VehicleCamera's Update see camSwitchTrig and move to the next view,
		// cycling back after the last one.
		Frames(2);
		Assert.Equal(new[] { 1 }, Shown(level.views));
		gameplay.ChangeCamera();
		Frames(2);
		Assert.Equal(new[] { 0 }, Shown(level.views));

		// The store address is built from Application.bundleIdentifier.
		Assert.Contains("market://details?id=com.Company.ProductName", Output(gameplay.rateus));

		gameplay.Restart();
		Assert.Equal("Level 1", Application.loadedLevelName);
		// Restart loads the scene again, so the callback builds a new LevelScene.
		Assert.NotSame(level, LevelScene.current);
		LevelScene.current.gameplay.nextlevel();
		Assert.Equal("MadLevel", Application.loadedLevelName);
		Open("Level 1").gameplay.mainmenu();
		Assert.Equal("mainmenu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelSelectGoesToMainLevelElseTheFirstOtherLevelOfTheGroupElseNowhere() {
		Open("Level 3").gameplay.LoadLevelSelectScreen();
		Assert.Equal("MadLevel", Application.loadedLevelName);
		try {
			// With MainLevel and MadLevel as the group's other levels, the expected target is
			// MainLevel.
			MadLevel.activeConfiguration = Configuration("MadLevel", "MainLevel");
			Open("Level 1").gameplay.LoadLevelSelectScreen();
			Assert.Equal("MainLevel", Application.loadedLevelName);

			MadLevel.activeConfiguration = Configuration();
			// With no other level in the group, the error is printed and the level scene stays
			// loaded.
			string output = Output(Open("Level 1").gameplay.LoadLevelSelectScreen);
			Assert.Contains("Error: Cannot found level to get back to", output);
			Assert.Equal("Level 1", Application.loadedLevelName);
		}
		finally {
			// Null makes MadLevel read levels.json again on the next access.
			MadLevel.activeConfiguration = null;
		}
	}

	// One group holding "Level 1" and the Other-type levels named, in that order.
	static MadLevelConfiguration Configuration(params string[] otherLevels) {
		// groupId and order keep their default 0, so Level 1 joins the one group, whose id is also
		// 0, and it is appended after the other levels.
		MadLevelConfiguration.Level level1 = new MadLevelConfiguration.Level { name = "Level 1", type = MadLevel.Type.Level, arguments = "L1" };
		return new MadLevelConfiguration {
			groups = new[] { new MadLevelConfiguration.Group { name = "Levels" } },
			levels = otherLevels.Select((name, i) => new MadLevelConfiguration.Level { name = name, type = MadLevel.Type.Other, order = i }).Append(level1).ToArray(),
		};
	}
}
