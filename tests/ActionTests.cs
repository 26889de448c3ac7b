/*
 * Checks the run's action features: near misses, the smash mode that a combo of five unlocks,
 * nitro, the horn, and seconds counted above fifty. Each case starts a run with Run, places
 * traffic with Traffic beside or ahead of the player, and steps the engine with Frame or Run. It
 * then checks static counters on CarAnimMovement, UI text, shown objects and audio sources.
 * Counters such as closeCalls are statics and carry over between runs, so each case opens with
 * Run, which RunTests shows clearing them.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class ActionTests
{
	/// <summary>
	/// Puts a traffic car level with the player at lateral offset x, then steps one frame so that
	/// Physics.Step can report the overlap as a fresh enter.
	/// </summary>
	static void NearMiss(float x = 2)
	{
		Traffic(x, Z);
		Engine.Frame();
	}

	[Fact]
	public void NearMissesCountOnceFillTheTankAndBuildACombo()
	{
		Run(0);
		var first = Traffic(2, Z);
		Engine.Frame();
		var bar = Get<AudioSource>("CloseComboBar");
		// One near miss renames the car "tagged", counts one close call, shows combo X1 and puts
		// 10 in the nitro slider; the second near miss brings these to 2, X2 and 20.
		Assert.Equal(("tagged", 1, "X1", 10f), (first.name, CarAnimMovement.closeCalls, Text("CloseXPTxt"), Get<UnityEngine.UI.Slider>("NOSSlider").value));
		Assert.True(Shown("NearMissTxt") && Shown("NOSBtn") && Shown("NOSPanel") && Shown("CloseComboBar") && bar.isPlaying);
		Assert.Equal(1, bar.pitch);
		Engine.Run(0.5f);
		Assert.False(Shown("NearMissTxt"));
		NearMiss(-2);
		Assert.Equal((2, "X2", 20f), (CarAnimMovement.closeCalls, Text("CloseXPTxt"), Get<UnityEngine.UI.Slider>("NOSSlider").value));
		// The combo bar's pitch rises with the combo: 1 at X1, 1.1 at X2.
		Assert.Equal(1.1f, bar.pitch, 3);

		// Moving the tagged car away and back makes Physics.Step report a new enter, because it
		// forgets pairs that stopped overlapping; closeCalls staying at 2 shows that a tagged car
		// is not counted twice.
		first.transform.position = new Vector3(2, 0, Z + 60);
		Engine.Frame();
		first.transform.position = new Vector3(2, 0, Z);
		Engine.Frame();
		Assert.Equal(2, CarAnimMovement.closeCalls);
		// The combo survives 1.1 s without a near miss, but after 1.5 s more (2.6 s in all) it
		// falls to X0 and the bar hides.
		Engine.Run(1.1f);
		Assert.Equal("X2", Text("CloseXPTxt"));
		Engine.Run(1.5f);
		Assert.Equal(("X0", false), (Text("CloseXPTxt"), Shown("CloseComboBar")));

		// Once gameover is set, near misses stop counting.
		GameManager.gameover = true;
		NearMiss();
		Assert.Equal(2, CarAnimMovement.closeCalls);
	}

	[Fact]
	public void FiveNearMissesInAComboSmashTheTrafficForTenSeconds()
	{
		Run(0);
		NoTraffic();
		Input.SetKey(KeyCode.UpArrow, true);
		// Five near misses on alternating sides with the throttle held build the combo to five,
		// which starts smash mode.
		for (int i = 0; i < 5; i++)
			NearMiss(i % 2 == 0 ? 2 : -2);
		var solid = Player.GetComponent<BoxCollider>();
		var trigger = Get<BoxCollider>("NearMissTrigger");
		// Smash mode turns off the player's solid box and the near-miss trigger, so traffic meets
		// the CarSmasher instead.
		Assert.True(CarAnimMovement.smashMode && Shown("CarSmasher") && !solid.enabled && !trigger.enabled);
		Assert.False(Shown("TurboSound"));
		Engine.Frame();
		// In smash mode the speed is pinned at 120, and the smasher rides one unit above the
		// player.
		Assert.Equal(120, Speed);
		Assert.Equal(Player.transform.position.y + 1, Find("CarSmasher").transform.position.y);
		var hit = Traffic(0, Z + 7);
		Engine.Run(0.1f);
		// A smashed car is renamed and retagged "Tagged" and loses its TrafficCarScript, then
		// flung up at 50 and forward at more than 220.
		Assert.Equal((1, "Tagged", "Tagged", null), (CarSmasherScript.hits, hit.name, hit.tag, hit.GetComponent<TrafficCarScript>()));
		Assert.Equal(50, hit.GetComponent<Rigidbody>().velocity.y);
		Assert.True(hit.GetComponent<Rigidbody>().velocity.z > 220 && Shown("HitEffect"));
		Assert.False(Get<AudioSource>("Cheers").isPlaying);
		Engine.Run(0.4f);
		Assert.False(Shown("HitEffect"));
		Traffic(0, Z + 7);
		Engine.Run(0.1f);
		// The second hit turns on the turbo sound and the cheers; the first hit starts neither.
		Assert.Equal(2, CarSmasherScript.hits);
		Assert.True(Shown("TurboSound"));
		Assert.True(Get<AudioSource>("Cheers").isPlaying);

		// Just under ten seconds after smash mode began it is still on, and one more frame ends
		// it.
		Engine.Run(9.36f);
		Assert.True(CarAnimMovement.smashMode);
		Engine.Frame();
		Assert.True(!CarAnimMovement.smashMode && !Shown("CarSmasher") && solid.enabled && !trigger.enabled);
		// The solid box comes back at once, but the near-miss trigger waits a further 1.5 s.
		Engine.Run(1.5f);
		Assert.True(trigger.enabled);
	}

	[Fact]
	public void NitroBoostsWhileTheTankLasts()
	{
		Run(0);
		NoTraffic();
		// Two near misses put 20 in the tank, 10 each.
		NearMiss(2);
		NearMiss(-2);
		var car = Get<CarAnimMovement>("P1");
		Input.SetKey(KeyCode.Space, true);
		Key(KeyCode.UpArrow, true);
		Engine.Frame();
		Assert.True(Shown("TurboEffect") && Shown("NOSLights") && car.NOSSound.isPlaying);
		Assert.Equal(5, Get<Renderer>("TurboEffect").sortingOrder);
		// One frame of boost drains 0.2 from the tank of 20.
		Assert.Equal(19.8f, car.NOSSlider.value, 3);
		Engine.Run(0.4f);
		Assert.Equal(1, CarAnimMovement.currentTop);
		Engine.Run(1);
		Assert.InRange(Speed, 30, 35.1f);
		Assert.InRange(car.NOSSound.pitch, 1.1f, 1.2f);
		Engine.Run(2.6f);
		// By about four seconds of boost the tank is empty, and its panel, lights and button are
		// hidden.
		Assert.False(Shown("NOSPanel") || Shown("NOSLights") || Shown("NOSBtn"));

		Key(KeyCode.Space, false);
		NearMiss(2);
		// After one more near miss the on-screen nitro button starts and stops the boost just as
		// Space does.
		Click<CarAnimMovement>("P1", c => c.NOSBtnDown());
		Assert.True(Shown("TurboEffect"));
		Click<CarAnimMovement>("P1", c => c.NOSBtnUp());
		Assert.False(Shown("TurboEffect"));
	}

	[Fact]
	public void TheHornSendsTheCarAheadIntoAnotherLaneUnlessItIsBlocked()
	{
		// Setting movement to 0 selects button steering, so RightBtnDown steers the player.
		Run(0, ("movement", 0));
		Player.transform.position = new Vector3(-5.5f, 0, 0);
		var car = Traffic(-5.5f, 15, 0).GetComponent<TrafficCarScript>();
		Engine.Frame();
		var horn = Get<AudioSource>("HornSound");
		Key(KeyCode.H, true);
		Assert.True(horn.isPlaying);
		// Sounding the horn behind a car in the same lane sets shouldTurn to 1 and the target lane
		// to x 2.
		Assert.Equal((1, 2f), (car.shouldTurn, car.pointToMoveTo));
		Click<CarAnimMovement>("P1", c => c.RightBtnDown());
		Engine.Run(0.4f);
		// While the horn sounds, both headlights flash to range 18; they drop to 0 after release.
		Assert.Equal((18f, 18f), (Get<Light>("HeadLightL").range, Get<Light>("HeadLightR").range));
		Assert.InRange(car.transform.position.x, -4.9f, -4.6f);
		var right = car.IndicatorLights.transform.GetChild(0).gameObject;
		bool on = right.activeSelf;
		Engine.Run(0.2f);
		// The indicator light on the car's first child blinks, changing state within 0.2 s.
		Assert.NotEqual(on, right.activeSelf);
		Click<CarAnimMovement>("P1", c => c.HornBtnUp());
		Key(KeyCode.H, false);
		Assert.False(horn.isPlaying);
		Engine.Run(0.4f);
		Assert.Equal(0, Get<Light>("HeadLightL").range);
		Engine.Run(4);
		// The car settles in its new lane at x 2 and stays there.
		Assert.InRange(car.transform.position.x, 2, 2.05f);
		Engine.Run(1);
		Assert.InRange(car.transform.position.x, 2, 2.05f);

		var blocked = Traffic(-5.5f, Z + 18, 0).GetComponent<TrafficCarScript>();
		Engine.Run(1);
		Player.transform.position = new Vector3(-5.5f, 0, blocked.transform.position.z - 18);
		// A car at x -3 level with the new target, its TrafficCarScript destroyed, stands beside
		// the lane; the horn then leaves shouldTurn at 0 and x at -5.5.
		Object.Destroy(Traffic(-3, blocked.transform.position.z).GetComponent<TrafficCarScript>());
		Engine.Frame();
		Click<CarAnimMovement>("P1", c => c.HornBtnDown());
		Click<CarAnimMovement>("P1", c => c.HornBtnUp());
		Engine.Run(0.5f);
		Assert.Equal((0, -5.5f), (blocked.shouldTurn, blocked.transform.position.x));
	}

	[Fact]
	public void SecondsAboveFiftyCountWhileTheyLast()
	{
		// Run(1) starts a run with the second car.
		Run(1);
		NoTraffic();
		Key(KeyCode.UpArrow, true);
		while (Speed <= 50)
			Engine.Frame();
		Engine.Run(0.98f);
		// 0.98 s above 50 counts nothing; after 3.02 s in all, 3 s count and show as "3s".
		Assert.Equal((0, false), (CarAnimMovement.topSpeedTime, Shown("TopSpeedPanel")));
		Engine.Run(2.04f);
		Assert.Equal((3, true, "3s"), (CarAnimMovement.topSpeedTime, Shown("TopSpeedPanel"), Text("TopSpeedTxt")));
		Key(KeyCode.UpArrow, false);
		Engine.Run(4);
		// The panel hides some time after the throttle is released.
		Assert.False(Shown("TopSpeedPanel"));
		int total = CarAnimMovement.topSpeedTime;
		Key(KeyCode.UpArrow, true);
		while (Speed <= 50)
			Engine.Frame();
		Engine.Run(1.02f);
		// A second stretch above 50 adds to the run's total, one more after 1.02 s.
		Assert.Equal((total + 1, true), (CarAnimMovement.topSpeedTime, Shown("TopSpeedPanel")));
	}
}
