// The start: a console host that does the Unity player's part for the scripts in src/. It registers the build's
// scenes, builds each scene's root objects with the scripts it holds, loads the first, runs the frames, feeds
// typed input and prints what the screen shows. Usage: dotnet run --project Host -- [save file]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Application.loadedLevel indexes this array, and the first name is the scene loaded at start.
	/// </summary>
	public static readonly string[] Scenes =
		{ "Main", "UITracks", "UIGarage", "Track1", "Track2", "Track3", "Track4", "Track5", "Track6", "Track7", "Track8" };

	public static void Main(string[] args)
	{
		Boot(args.Length > 0 ? args[0] : "save.prefs");
		// Ends on Application.Quit or at end of input.
		for (string line; !PlayerLoop.quit && (line = Console.ReadLine()) != null;)
		{
			// A failing command prints its message and the loop goes on.
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		if (PlayerLoop.quit) Console.WriteLine("quit");
	}

	public static void Boot(string saveFile)
	{
		// Makes wait and slide parse, and Show print, numbers with a dot in any locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		PlayerLoop.Start(Scenes, Build, saveFile);
	}

	/// <summary>
	/// PlayerLoop calls this with its building flag set, so scripts added here are awakened
	/// together once the scene is built.
	/// </summary>
	static void Build(string scene)
	{
		Console.WriteLine("scene " + scene);
		// Kept roots survive loads, so this object is made only when no active one with the tag
		// exists yet.
		if (GameObject.FindGameObjectWithTag("AsynchroneLogic") == null)
		{
			var asynchrone = Make("AsynchroneLogic");
			asynchrone.AddComponent<GameAsynchroneLogic>();
			asynchrone.AddComponent<UnityAdsIntegration>();
			asynchrone.AddComponent<UnityAnalyticsIntegration>();
			asynchrone.AddComponent<UnityIAPIntegration>();
		}
		switch (scene)
		{
			case "Main":
				Make("Logic").AddComponent<MainLogic>();
				Make("UI").AddComponent<MainUI>();
				break;
			case "UITracks":
				Make("Logic").AddComponent<SelectTrackLogic>();
				Make("UI").AddComponent<SelectTrackUI>();
				break;
			case "UIGarage":
				Make("Logic").AddComponent<GarageLogic>();
				Make("UI").AddComponent<GarageUI>();
				break;
			// Any other name is a track: "Track7" gives trackNumber 7, and a name of another form
			// makes int.Parse throw.
			default:
				Make("Start");
				Make("Main Camera", "MainCamera").AddComponent<Camera>();
				var logic = Make("Logic").AddComponent<TrackLogic>();
				logic.trackNumber = int.Parse(scene.Substring("Track".Length));
				logic.physMaterial = new PhysicsMaterial2D { friction = 1 };
				logic.physMaterialDerivated = new PhysicsMaterial2D { friction = 1 };
				Make("UI").AddComponent<TrackUI>();
				break;
		}
	}

	/// <summary>
	/// The tag defaults to the name, which lets FindGameObjectWithTag("UI") find the UI object.
	/// </summary>
	static GameObject Make(string name, string tag = null) => new GameObject(name) { tag = tag ?? name };

	/// <summary>Runs one typed command: wait S, key K, tap M [A], slide PATH V or show.</summary>
	public static void Run(string line)
	{
		// Quoted text stays one word without its quotes: tap Buy "Car 2" gives tap, Buy, Car 2.
		var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
		if (words.Count == 0) return;
		switch (words[0])
		{
			case "wait":
				// Runs 60 frames a second, rounded: wait 0.5 runs 30 frames, and a quit stops the
				// wait early.
				for (int frame = (int)Math.Round(double.Parse(words[1]) * 60); frame > 0 && !PlayerLoop.quit; frame--)
					PlayerLoop.Frame();
				break;
			case "key":
				// The key counts as pressed for this one frame only, since Frame clears the keys
				// at its end.
				PlayerLoop.Frame(Enum.Parse<KeyCode>(words[1]));
				break;
			case "tap":
				Tap(words[1], words.Count > 2 ? words[2] : null);
				break;
			case "slide":
				// FindChild makes a blank child for a missing name, so a wrong path sets a bar on
				// a new object rather than failing.
				words[1].Split('/').Aggregate(UI, (t, name) => t.FindChild(name)).GetComponent<Scrollbar>().value = float.Parse(words[2]);
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("commands: wait S, key K, tap M [A], slide PATH V, show");
				break;
		}
	}

	static Transform UI => GameObject.FindGameObjectWithTag("UI").transform;

	/// <summary>What a button does: calls the public method on the UI object's component that has it.</summary>
	static void Tap(string method, string argument)
	{
		// The first component in list order with a public method of that name is called, and no
		// frame runs.
		foreach (var component in UI.gameObject.components)
		{
			var target = component.GetType().GetMethod(method);
			if (target == null) continue;
			var parameters = target.GetParameters();
			target.Invoke(component, System.Reflection.BindingFlags.DoNotWrapExceptions, null,
				parameters.Length == 0 ? null : new[] { Convert.ChangeType(argument, parameters[0].ParameterType) }, null);
			return;
		}
		Console.WriteLine("no button calls " + method);
	}

	static void Show()
	{
		Console.WriteLine("scene " + Scenes[Application.loadedLevel]);
		foreach (var line in Lines(UI, ""))
			Console.WriteLine(line);
		if (PlayerLoop.overlay >= 0)
			Console.WriteLine("fade " + PlayerLoop.overlay.ToString("0.00"));
	}

	/// <summary>
	/// Walks depth first over children that are active themselves and prefixes each line with its
	/// path, e.g. Panel/Buy; an inactive child hides its whole subtree.
	/// </summary>
	static IEnumerable<string> Lines(Transform parent, string path)
	{
		foreach (var child in parent.children.Where(c => c.gameObject.activeSelf))
		{
			var gameObject = child.gameObject;
			var line = path + child.name;
			// Uses Find rather than GetComponent, which would add a missing Text, Image, Scrollbar
			// or Button just by being asked.
			var text = gameObject.Find<Text>();
			var image = gameObject.Find<Image>();
			var bar = gameObject.Find<Scrollbar>();
			var button = gameObject.Find<Button>();
			if (text != null) line += " \"" + text.text + "\"";
			if (image?.overrideSprite != null) line += " " + image.overrideSprite.texture.name;
			if (image != null && image.color.a < 1) line += " alpha " + image.color.a.ToString("0.00");
			if (bar != null) line += " bar " + bar.value.ToString("0.00");
			if (button != null && !button.interactable) line += " locked";
			yield return line;
			foreach (var below in Lines(child, path + child.name + "/"))
				yield return below;
		}
	}
}
