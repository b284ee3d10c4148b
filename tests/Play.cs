using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host on a new save file, as a new process would, and runs typed commands through it.
/// </summary>
public abstract class Play : IDisposable
{
	readonly TextWriter console = Console.Out;
	protected readonly StringWriter output = new StringWriter();
	protected readonly string save = Path.GetTempFileName();

	protected Play()
	{
		Console.SetOut(output);
		Restart();
	}

	/// <summary>Starts again on the same save file, with the game's statics as a new process has them.</summary>
	protected void Restart()
	{
		GameMusic.musicPlaying = false;
		GameFlow.stageType = GameFlow.StageType.Story;
		GameGlobals.doubleCoins = false;
		GameEventsPool.TextList.Clear();
		GameEventsPool.TexturesList.Clear();
		Program.Boot(save);
	}

	protected void Run(params string[] commands)
	{
		foreach (var command in commands) Program.Run(command);
	}

	/// <summary>From the splash to the track selection screen, with that many coins where given.</summary>
	protected void Tracks(int coins = -1)
	{
		if (coins >= 0) PlayerPrefs.SetInt("GlobalCoins", coins);
		Run("key Space", "wait 1");
	}

	protected string Scene => Program.Scenes[Application.loadedLevel];

	/// <summary>The object at a path below UI, as show names it.</summary>
	protected GameObject At(string path) =>
		path.Split('/').Aggregate(GameObject.FindGameObjectWithTag("UI").transform, (t, name) => t.FindChild(name)).gameObject;

	/// <summary>The kept object's Music or Sound source.</summary>
	protected static AudioSource Source(string name) =>
		GameObject.FindGameObjectWithTag("AsynchroneLogic").transform.FindChild(name).GetComponent<AudioSource>();

	protected string TextAt(string path) => At(path).GetComponent<UnityEngine.UI.Text>().text;

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(save);
	}
}
