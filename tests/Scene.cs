using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes through the engine stand-in, as the host does.</summary>
static class Scene
{
	/// <summary>Loads a level from the given saved settings, no keys held and a seeded Random, and
	/// runs its first frame.</summary>
	public static void Load(int level, params (string key, int value)[] prefs)
	{
		PlayerPrefs.DeleteAll();
		foreach (var (key, value) in prefs)
			PlayerPrefs.SetInt(key, value);
		foreach (var key in Enum.GetValues<KeyCode>())
			Input.SetKey(key, false);
		Input.acceleration = Vector3.zero;
		UnityEngine.Random.InitState(7);
		Engine.quit = false;
		Scenes.Register();
		Application.LoadLevel(level);
		Engine.Frame();
	}

	/// <summary>Starts a run in the "Game" scene with the given car.</summary>
	public static void Run(int car = 0, params (string key, int value)[] prefs)
	{
		GarageManager.selectedCar = car;
		Load(2, prefs);
	}

	public static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
	public static T Get<T>(string name) where T : class => Find(name).GetComponent<T>();
	public static bool Shown(string name) => Engine.objects.Any(o => o.name == name && o.activeInHierarchy);
	public static string Sprite(string name) => Get<UnityEngine.UI.Image>(name).sprite.name;
	public static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;

	public static GameObject Player => CarAnimMovement.playerCar;
	public static float Z => Player.transform.position.z;
	public static float Speed => Player.GetComponent<Rigidbody>().velocity.z;

	public static void Key(KeyCode key, bool down)
	{
		Input.SetKey(key, down);
		Engine.Frame();
	}

	/// <summary>Runs the action, then one frame, as a button press does.</summary>
	public static void Click<T>(string name, Action<T> press) where T : class
	{
		press(Get<T>(name));
		Engine.Frame();
	}

	/// <summary>What the action writes to standard output.</summary>
	public static string Output(Action action)
	{
		var saved = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(saved); }
		return output.ToString();
	}

	/// <summary>Stops the run's own traffic, so that only the cars a test places are on the road.</summary>
	public static void NoTraffic() => UnityEngine.Object.Destroy(Get<TrafficManager>("TrafficManager"));

	/// <summary>A traffic car from the scene's own prefab, placed as TrafficManager places one.</summary>
	public static GameObject Traffic(float x, float z, int lane = 2)
	{
		var car = (GameObject)UnityEngine.Object.Instantiate(Find("TrafficCar"), new Vector3(x, 0, z), Quaternion.identity);
		car.GetComponent<TrafficCarScript>().CarLane = lane;
		return car;
	}
}
