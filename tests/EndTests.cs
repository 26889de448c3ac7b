/*
 * Checks the end of a run and the run's own buttons: crashing into traffic, the game-over totals
 * and payout, the score panel's count-up, pause, restart, leave, and the sound, music and steering
 * toggles. Crash builds a run whose totals are fixed (1234 m, two close calls, three top-speed
 * seconds), so payouts can be checked by exact numbers. Output captures the console text, so an
 * interstitial ad shown after LoadInterstitialAd can be checked. The pairs passed to Run or Crash
 * seed saved PlayerPrefs, which later assertions read back.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class EndTests
{
	/// <summary>A run at 1234 m with two close calls and three top-speed seconds that ends in a
	/// traffic car.</summary>
	static GameObject Crash(params (string key, int value)[] prefs)
	{
		Run(0, prefs);
		Player.transform.position = new Vector3(0, 0, 1234);
		(CarAnimMovement.closeCalls, CarAnimMovement.topSpeedTime) = (2, 3);
		Engine.Frame();
		// Placed three units ahead, close enough that the next frame reports the crash.
		var car = Traffic(0, Z + 3);
		Engine.Frame();
		return car;
	}

	[Fact]
	public void HittingTrafficEndsTheRun()
	{
		Run(0);
		// A car already named "Tagged" does not end the run.
		Traffic(0, Z + 3).name = "Tagged";
		Engine.Frame();
		Assert.False(GameManager.gameover);

		var car = Crash();
		var player = Get<CarAnimMovement>("P1");
		Assert.True(GameManager.gameover && player.engineSound.isPlaying && !player.engineSound.loop);
		Assert.Contains(player.engineSound.clip, player.crashClips);
		// The crashed car is stopped, with slowSpeed 0, and renamed and tagged "Tagged".
		Assert.Equal((0f, "Tagged", "Tagged"), (car.GetComponent<TrafficCarScript>().slowSpeed, car.name, car.tag));
		var cam = Find("ParentMainCamera");
		Assert.False(cam.GetComponent<camMove>().enabled);
		var camBody = cam.GetComponent<Rigidbody>();
		// The camera's follow script is disabled and its body sent on at 15 with drag 1 and no
		// gravity, so it drifts forward and slows.
		Assert.Equal((false, 1f, 15f), (camBody.useGravity, camBody.drag, camBody.velocity.z));
		Assert.Equal((2f, 0f), (Player.GetComponent<Rigidbody>().drag, Speed));

		// After game over no traffic spawns: the count holds for five seconds even with
		// shouldSpawn set.
		Traffic(5.5f, Z - 40);
		CarAnimMovement.shouldSpawn = true;
		int cars = Engine.objects.Count(o => o.tag == "Traffic");
		Engine.Run(5);
		Assert.Equal(cars, Engine.objects.Count(o => o.tag == "Traffic"));
	}

	[Fact]
	public void GameOverWritesTheTotalsAndPaysTheRunsCashOnce()
	{
		AdmobAd.Instance().LoadInterstitialAd(true);
		var shown = Output(() => { Crash(("playerCash", 1000), ("HS", 999999)); Engine.Frame(); });
		Assert.Contains("[ad] interstitial shown", shown);
		Assert.False(Shown("PauseBtn") || Shown("Canvas"));
		Assert.True(Shown("ScorePanel"));
		Assert.Equal(0.2f, Get<AudioSource>("Music").volume);
		Assert.Equal(("TOTAL DISTANCE : \t1.23", "CLOSE OVERTAKES : \t2", "TOTAL TOPSPEED : \t3"), (Text("TotalDistTxt"), Text("TotalCloseCallsTxt"), Text("TotalTopspeedTxt")));
		// The run pays 747, so cash goes from 1000 to 1747; a high score of 999999 is kept, since
		// the run scores less.
		Assert.Equal((747, 1747, 999999), (GameManager.money, PlayerPrefs.GetInt("playerCash", 0), PlayerPrefs.GetInt("HS", 0)));
		Engine.Run(1);
		// Waiting does not pay the run's cash a second time.
		Assert.Equal(1747, PlayerPrefs.GetInt("playerCash", 0));

		// A saved best of 2533 is below this run's 2534, so it is replaced.
		Crash(("HS", 2533));
		Engine.Frame();
		Assert.Equal(2534, PlayerPrefs.GetInt("HS", 0));
	}

	[Fact]
	public void TheScorePanelCountsUpToTheRunsTotals()
	{
		// The crash runs under a culture with a comma as decimal separator, restored in finally so
		// later code gets the old culture back.
		var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		var saved = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = comma;
		try { Crash(); Engine.Run(0.04f); }
		finally { CultureInfo.CurrentCulture = saved; }
		var sound = Get<AudioSource>("ScorePanel");
		Assert.True(sound.isPlaying);
		bool Playing(string lane) => Get<Animation>(lane).isPlaying;
		Engine.Run(0.1f);
		// The lanes animate in turn: distance first, close calls by about 0.5 s, top speed by
		// about 1 s.
		Assert.Equal((true, false), (Playing("DistanceLane"), Playing("CloseCallLane")));
		Engine.Run(0.4f);
		Assert.Equal((true, false), (Playing("CloseCallLane"), Playing("TopSpeedLane")));
		Engine.Run(0.5f);
		Assert.True(Playing("TopSpeedLane"));
		Engine.Run(4);
		Assert.InRange(int.Parse(Text("DistCashTxt")), 615, 620);
		// Two close calls pay 100 and three top-speed seconds pay 30; with a total of 747,
		// distance pays about 617.
		Assert.Equal(("100", "30", "747"), (Text("CloseCallsCashTxt"), Text("TopspeedCashTxt"), Text("TotalCashTxt")));
		Assert.InRange(int.Parse(Text("TotalScoreTxt")), 2530, 2540);
		Assert.False(sound.isPlaying);
	}

	[Fact]
	public void TheRunsButtonsRestartPauseResumeAndLeave()
	{
		Run(0);
		Engine.Run(1);
		Click<UIFuncs>("UIFuncs", u => u.Restart());
		// Restart puts the player back near the start.
		Assert.InRange(Z, 0, 0.4f);
		Click<GameManager>("GameManager", g => g.PauseBtn());
		float z = Z;
		Engine.Run(5);
		// While paused the car holds still, the distance text shows "0 m" and the camera offset is
		// off.
		Assert.Equal((z, "0 m", false), (Z, Text("DistanceText"), Get<camMove>("ParentMainCamera").offsetNow));
		AdmobAd.Instance().LoadInterstitialAd(true);
		// Resume shows the loaded ad, and driving carries on afterwards.
		Assert.Contains("[ad]", Output(() => Click<GameManager>("GameManager", g => g.Resume())));
		Engine.Run(4);
		Assert.True(Z > z + 50 && Shown("P1") && Get<camMove>("ParentMainCamera").offsetNow);

		Click<GameManager>("GameManager", g => g.Restart());
		Assert.InRange(Z, 0, 0.4f);
		AdmobAd.Instance().LoadInterstitialAd(true);
		// The garage button loads level 1 and the main-menu button level 0, each showing the
		// loaded ad; Escape during a run loads level 1.
		Assert.Contains("[ad]", Output(() => Click<GameManager>("GameManager", g => g.GarageBtn())));
		Assert.Equal(1, Application.loadedLevel);
		Run(0);
		AdmobAd.Instance().LoadInterstitialAd(true);
		Assert.Contains("[ad]", Output(() => Click<GameManager>("GameManager", g => g.MainMenuBtn())));
		Assert.Equal(0, Application.loadedLevel);
		Run(0);
		Key(KeyCode.Escape, true);
		Engine.Frame();
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void TheRunsSettingsSwitchSoundMusicAndSteering()
	{
		Run(0);
		var car = Get<CarAnimMovement>("P1");
		var sources = new[] { car.engineSound, car.brakeSound, car.hornSound, car.NOSSound, Get<AudioSource>("CarSmasher") };
		Click<GameManager>("GameManager", g => { g.SoundToggle(); g.MusicToggle(); g.ControlsBtn(); });
		// Sound off disables all five sources: engine, brake, horn, nitro and smasher.
		Assert.DoesNotContain(sources, s => s.enabled);
		Assert.Equal(("soundOff", "soundOff", false), (Sprite("SoundBtn"), Sprite("MusicBtn"), Shown("Music")));
		Assert.Equal((0, 0, 0), (PlayerPrefs.GetInt("Sound", 1), PlayerPrefs.GetInt("Music", 1), PlayerPrefs.GetInt("movement", 1)));
		Assert.Equal((true, false, true, false, false), (Shown("ButtonControls"), Shown("TiltControls"), Shown("AccelBtn"), Shown("ManualBtn"), GameManager.accelerometer));

		Click<GameManager>("GameManager", g => { g.SoundToggle(); g.MusicToggle(); g.ControlsBtn(); });
		Assert.All(sources, s => Assert.True(s.enabled));
		Assert.Equal(("soundOn", "soundOn", true), (Sprite("SoundBtn"), Sprite("MusicBtn"), Shown("Music")));
		Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("Sound", 0), PlayerPrefs.GetInt("Music", 0), PlayerPrefs.GetInt("movement", 0)));
		Assert.Equal((false, true, false, true, true), (Shown("ButtonControls"), Shown("TiltControls"), Shown("AccelBtn"), Shown("ManualBtn"), GameManager.accelerometer));

		Click<UIFuncs>("UIFuncs", u => u.AccelerometerToggle());
		// AccelerometerToggle turns tilt off but leaves the saved movement value at 1.
		Assert.Equal((false, 1), (GameManager.accelerometer, PlayerPrefs.GetInt("movement", 0)));
	}
}
