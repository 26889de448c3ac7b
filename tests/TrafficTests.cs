/*
 * Checks how traffic cars spawn, brake and are removed in the "Game" scene. Each test starts a run
 * through Scene.Run, advances the engine by frames or seconds, and inspects clones of the scene's
 * TrafficCar prefab.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class TrafficTests
{
	/// <summary>
	/// Both spawned traffic and cars placed with Scene.Traffic carry this clone name, so the prefab
	/// itself is never counted.
	/// </summary>
	static List<GameObject> Cars() => Engine.objects.Where(o => o.name == "TrafficCar(Clone)").ToList();

	[Fact]
	public void TrafficComesAfterTheFirstGearUpAtAnotherSpawnPointEachTime()
	{
		Run(0);
		Engine.Run(5);
		Assert.Empty(Cars());
		Key(KeyCode.UpArrow, true);
		Engine.Run(22);
		var before = Cars();
		var seen = new List<(int frame, GameObject car)>();
		for (int frame = 0; frame < 300; frame++)
		{
			Engine.Frame();
			// Records each new car once, tagged with the loop frame it first appeared in, so seen
			// stays in spawn order.
			seen.AddRange(Cars().Where(c => !before.Contains(c) && !seen.Any(s => s.car == c)).Select(c => (frame, c)));
		}
		Assert.Equal(6, seen.Count);
		for (int i = 0; i < seen.Count; i++)
		{
			var script = seen[i].car.GetComponent<TrafficCarScript>();
			// The lane index picks the x position, for example lane 2 gives x = 2.
			Assert.Equal(new[] { -5.5f, -2, 2, 5.5f }[script.CarLane], seen[i].car.transform.position.x);
			Assert.Contains(script.speed, new[] { 20f, 25, 35 });
			if (i > 0)
			{
				// Consecutive spawns must be exactly 50 frames apart and in different lanes.
				Assert.Equal(50, seen[i].frame - seen[i - 1].frame);
				Assert.NotEqual(seen[i - 1].car.GetComponent<TrafficCarScript>().CarLane, script.CarLane);
			}
		}
	}

	[Fact]
	public void TrafficSlowsForWhatIsAheadAndStopsBehindIt()
	{
		Run(0);
		var stalled = Traffic(5.5f, 40);
		// With its script gone, this car stays put 12 units ahead of the next one in the same
		// lane.
		Object.Destroy(stalled.GetComponent<TrafficCarScript>());
		var car = Traffic(5.5f, 28);
		Engine.Frame();
		var script = car.GetComponent<TrafficCarScript>();
		float speed = script.speed;
		Engine.Frame();
		Assert.True(script.speed < speed && script.BrakeLights.activeSelf);
		Assert.Contains(script.slowSpeed, new[] { 5f, 20, 25 });
		Engine.Run(1.5f);
		Assert.True(script.speed <= 0 && script.transform.GetChild(1).GetComponent<Animation>().isPlaying);
		Assert.InRange(car.GetComponent<Rigidbody>().velocity.z, -0.1f, 0);
		Assert.Equal(2, Cars().Count);
	}

	[Fact]
	public void TrafficIsRemovedOutOfRangeAndVanishesInFarCrashes()
	{
		Run(0);
		// These placements are expected to be gone within two frames: one behind the player, one
		// far ahead, and two in lane 2 only one unit apart.
		Traffic(5.5f, -21);
		Traffic(-5.5f, 131);
		Traffic(2, 90);
		Traffic(2, 91);
		Engine.Frame();
		Engine.Frame();
		Assert.Empty(Cars());
		// Once the game is over, a car placed behind the player is expected to survive a full
		// second.
		GameManager.gameover = true;
		Traffic(5.5f, -40);
		Engine.Run(1);
		Assert.Single(Cars());
	}
}
