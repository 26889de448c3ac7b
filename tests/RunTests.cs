/*
 * Checks driving in a run: starting a run with the chosen car and cleared statics, throttle and
 * gears up to each car's cap, braking, steering by buttons and by tilt, and the camera, spawn
 * points and road pieces that follow the car. Most cases call NoTraffic so that traffic does not
 * get in the way. They then hold keys or buttons, step time and check Speed, X and static counters
 * within ranges.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class RunTests
{
	/// <summary>
	/// The player's lateral position.
	/// </summary>
	static float X => Player.transform.position.x;

	[Fact]
	public void StartingARunShowsTheChosenCarAndClearsTheLastRun()
	{
		(GameManager.money, GameManager.gameover, CarAnimMovement.currentTop, CarAnimMovement.closeCalls, CarAnimMovement.topSpeedTime) = (9, true, 4, 3, 2);
		Run(1, ("Music", 0), ("Sound", 0), ("movement", 0));
		Assert.Equal((false, true, false), (Shown("P1"), Shown("P2"), Shown("P3")));
		// Exactly one of the three road pieces is shown.
		Assert.Single(new[] { "Road1", "Road2", "Road3" }, Shown);
		Assert.Equal((0f, 0, 0, false, 0, 0, 0), (GameManager.dist, GameManager.score, GameManager.money, GameManager.gameover, CarAnimMovement.currentTop, CarAnimMovement.closeCalls, CarAnimMovement.topSpeedTime));
		Assert.True(Get<AudioSource>("Music").isPlaying);
		// With music off the source still plays, but its object is hidden.
		Assert.False(Shown("Music"));
		Assert.Equal(("soundOff", "soundOff"), (Sprite("SoundBtn"), Sprite("MusicBtn")));
		Assert.Equal((true, false, true, false, false), (Shown("ButtonControls"), Shown("TiltControls"), Shown("AccelBtn"), Shown("ManualBtn"), GameManager.accelerometer));

		Run(0);
		Assert.Equal((true, true), (Shown("P1"), Shown("Music")));
		Assert.Equal(("soundOn", "soundOn"), (Sprite("SoundBtn"), Sprite("MusicBtn")));
		Assert.Equal((false, true, false, true, true), (Shown("ButtonControls"), Shown("TiltControls"), Shown("AccelBtn"), Shown("ManualBtn"), GameManager.accelerometer));
	}

	[Fact]
	public void ThrottleClimbsThroughTheGearsToTheChosenCarsCap()
	{
		Run(2);
		NoTraffic();
		// Runs start at 15; the first gear comes after one second of throttle, not at 0.96 s.
		Assert.Equal(15, Speed);
		Key(KeyCode.UpArrow, true);
		Engine.Run(0.96f);
		Assert.Equal(0, CarAnimMovement.currentTop);
		Engine.Run(0.04f);
		Assert.Equal(1, CarAnimMovement.currentTop);
		Engine.Run(2);
		Assert.InRange(Speed, 34.7f, 35.2f);
		Engine.Run(30);
		Assert.Equal(5, CarAnimMovement.currentTop);
		// The third car tops out at about 90 in gear 5.
		Assert.InRange(Speed, 89.5f, 90.1f);

		Click<CarAnimMovement>("P3", c => c.RaceBtnUp());
		Key(KeyCode.UpArrow, false);
		Engine.Run(1.6f);
		Assert.Equal(5, CarAnimMovement.currentTop);
		// Off the throttle the speed falls while gear 5 holds for a time, then the gears step down
		// to 0 and the speed to 15.
		Assert.InRange(Speed, 74.8f, 75);
		Engine.Run(1);
		Assert.Equal(4, CarAnimMovement.currentTop);
		Engine.Run(20);
		Assert.Equal((0, 15f), (CarAnimMovement.currentTop, Speed));
	}

	[Fact]
	public void BrakingSlowsToFifteenWithLightsTrailsAndSound()
	{
		Run(0);
		NoTraffic();
		var car = Get<CarAnimMovement>("P1");
		Click<CarAnimMovement>("P1", c => c.RaceBtnDown());
		Engine.Run(8);
		Click<CarAnimMovement>("P1", c => { c.RaceBtnUp(); c.BrakeDown(); });
		Assert.True(Shown("BrakeLights") && car.tireRenderer.All(t => t.enabled) && car.brakeSound.isPlaying);
		Engine.Run(3);
		// Braking brings the speed down to about 15 and shows the brake lights, the skid trails
		// and the brake sound.
		Assert.InRange(Speed, 13.9f, 15);
		Click<CarAnimMovement>("P1", c => c.BrakeUp());
		Assert.False(Shown("BrakeLights") || car.tireRenderer[0].enabled || car.brakeSound.isPlaying);

		Key(KeyCode.UpArrow, true);
		Engine.Run(5);
		Key(KeyCode.UpArrow, false);
		Key(KeyCode.DownArrow, true);
		// DownArrow brakes just as the brake button does.
		Assert.True(car.tireRenderer.All(t => t.enabled && t.gameObject.activeInHierarchy) && car.brakeSound.isPlaying);
		Key(KeyCode.DownArrow, false);
		Assert.False(car.tireRenderer[1].enabled);
	}

	[Fact]
	public void ButtonSteeringKeepsWithinTheRoadAndQuickensWithSpeed()
	{
		Run(0, ("movement", 0));
		Key(KeyCode.RightArrow, true);
		Engine.Run(0.18f);
		Assert.Equal(1, X, 2);
		Engine.Run(5);
		// Steering stops at the road's edge, about 5.5 on either side.
		Assert.InRange(X, 5.5f, 5.61f);
		Key(KeyCode.RightArrow, false);
		Click<CarAnimMovement>("P1", c => c.LeftBtnDown());
		Engine.Run(8);
		Assert.InRange(X, -5.61f, -5.5f);
		Click<CarAnimMovement>("P1", c => { c.LeftBtnUp(); c.RaceBtnDown(); });
		Engine.Run(3);
		float speed = Speed, x = X;
		Click<CarAnimMovement>("P1", c => c.RightBtnDown());
		// One press moves x by (speed + 30) / 450 at once: at speed 60 that is 0.2.
		Assert.Equal(x + (speed + 30) / 450, X, 2);
	}

	[Fact]
	public void TiltSteeringHasADeadZoneAndKeepsWithinSix()
	{
		Run(0);
		Input.acceleration = new Vector3(0.05f, 0, 0);
		Engine.Run(1);
		// A tilt of 0.05 is inside the dead zone, so the car keeps x 0.
		Assert.Equal(0, X);
		Input.acceleration = new Vector3(0.3f, 0, 0);
		Engine.Frame();
		// A tilt of 0.3 moves 0.2 in one frame; tilt steering stops at about 6 on either side.
		Assert.Equal(0.2f, X, 3);
		Engine.Run(2);
		Assert.InRange(X, 6, 6.2f);
		Input.acceleration = new Vector3(-0.3f, 0, 0);
		Engine.Run(3);
		Assert.InRange(X, -6.2f, -6);
	}

	[Fact]
	public void CameraWheelsAndSpawnPointsFollowTheCar()
	{
		Run(0);
		var wheel = Find("Wheel0").transform;
		Engine.Run(1);
		// The camera starts level with the car and trails 8 behind it after four seconds; spawn
		// point 2 stays 120 ahead.
		Assert.Equal(Player.transform.position.z, Find("ParentMainCamera").transform.position.z);
		Assert.Equal(Player.transform.position.z + 120, Find("SpawnPt2").transform.position.z, 3);
		// The wheels spin as the car drives.
		Assert.NotEqual(0, wheel.localEulerAngles.x);
		Engine.Run(3);
		Assert.Equal(Player.transform.position.z - 8, Find("ParentMainCamera").transform.position.z, 3);
	}

	[Fact]
	public void DistanceScoreAndTheRoadPiecesFollowTheCar()
	{
		Run(0);
		NoTraffic();
		var road = Get<GameManager>("GameManager").Terrains;
		Player.transform.position = new Vector3(0, 0, 400);
		Engine.Frame();
		// At 400 the road pieces stay put; at 500 piece 1 jumps to 779.157 and becomes
		// CurrentTerrain; at 1300 piece 0 moves to 1558.314, twice that length.
		Assert.Equal(0, road[0].transform.position.z);
		Player.transform.position = new Vector3(0, 0, 500);
		Engine.Frame();
		Assert.Equal(("Untagged", "CurrentTerrain", 779.157f), (road[0].tag, road[1].tag, road[1].transform.position.z));
		Player.transform.position = new Vector3(0, 0, 1300);
		Engine.Frame();
		Assert.Equal(("CurrentTerrain", "Untagged"), (road[0].tag, road[1].tag));
		Assert.Equal(1558.314f, road[0].transform.position.z, 2);
		Player.transform.position = new Vector3(0, 0, 994.7f);
		Engine.Frame();
		// Below 1000 the distance shows in whole metres: 994.7 shows "995 m".
		Assert.Equal("995 m", Text("DistanceText"));
		(CarAnimMovement.closeCalls, CarAnimMovement.topSpeedTime) = (2, 3);
		Player.transform.position = new Vector3(0, 0, 1234);
		Engine.Frame();
		// At 1234 it shows "1.23 km", and the two close calls and three top-speed seconds add 1300
		// to 1234 for a score of 2534.
		Assert.Equal(("1.23 km", 2534), (Text("DistanceText"), GameManager.score));

	}
}
