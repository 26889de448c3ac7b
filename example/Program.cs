// The example host: registers the three scenes, loads the main menu and runs the game from typed
// commands (one a line on standard input), printing the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Application.LoadLevel(0);
		Engine.Frame();
		Print();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			string error;
			try
			{
				error = Command(words[0], words.Skip(1).ToArray());
			}
			catch (FormatException)
			{
				error = "not a number: " + line;
			}
			if (error != null)
				Console.WriteLine(error);
			else
				Print();
		}
	}

	/// <summary>Runs one command; returns a line saying what was unknown, or null.</summary>
	static string Command(string command, string[] args)
	{
		string arg = args.FirstOrDefault();
		switch (command)
		{
			case "click":
				var target = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>())
					.Select(b => (behaviour: b, method: b.GetType().GetMethod(arg ?? "", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)))
					.FirstOrDefault(t => t.method != null);
				if (target.method == null)
					return "unknown method: " + arg;
				var parameters = target.method.GetParameters();
				target.method.Invoke(target.behaviour, parameters.Length == 0 ? null
					: new[] { Convert.ChangeType(args.ElementAtOrDefault(1) ?? "0", parameters[0].ParameterType, CultureInfo.InvariantCulture) });
				Engine.Frame();
				return null;
			case "down":
			case "up":
				if (!Enum.TryParse(arg, out KeyCode key) || !Enum.IsDefined(key))
					return "unknown key: " + arg;
				Input.SetKey(key, command == "down");
				Engine.Frame();
				return null;
			case "tilt":
				Input.acceleration = new Vector3(float.Parse(arg ?? "", CultureInfo.InvariantCulture), 0, 0);
				Engine.Frame();
				return null;
			case "wait":
				Engine.Run(float.Parse(arg ?? "", CultureInfo.InvariantCulture));
				return null;
		}
		return "unknown command: " + command;
	}

	/// <summary>The scene's name, then each active object with a Text, an Image with a sprite or a
	/// Slider, or a name ending in Btn or Panel; last, the player car in place of the renderer.</summary>
	static void Print()
	{
		Console.WriteLine("== " + SceneManager.scenes[Application.loadedLevel].name);
		foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
		{
			var text = o.GetComponent<Text>();
			var sprite = o.GetComponent<Image>()?.sprite;
			var slider = o.GetComponent<Slider>();
			if (text != null || sprite != null || slider != null || o.name.EndsWith("Btn") || o.name.EndsWith("Panel"))
				Console.WriteLine(o.name + (text != null ? ": " + text.text : "") + (sprite != null ? " [" + sprite.name + "]" : "")
					+ (slider != null ? " (" + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + ")" : ""));
		}
		var player = GameObject.FindGameObjectWithTag("Player");
		if (player != null)
		{
			var p = player.transform.position;
			Console.WriteLine(FormattableString.Invariant($"Player x={p.x:F1} z={p.z:F1} speed={player.GetComponent<Rigidbody>().velocity.z:F1}"));
		}
	}
}
