using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a reset engine with a save folder of its own, and sees the log.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath;
	protected readonly List<string> log = new List<string>();

	protected EngineTest()
	{
		dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		Player.Reset();
		Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
	}

	/// <summary>
	/// Starts the game as the start command does, and lets the login answer.
	/// </summary>
	protected void StartGame()
	{
		Program.Boot();
		RunUntil(() => GameManager.Instance.PlayfabManager.loginResult != PlayfabManager.LoginResult.NA);
		Player.RunFrames(2);
	}

	/// <summary>
	/// A second start of the game on the same device: the first one quits, its files stay (or are
	/// changed by whatever the test does between the two runs).
	/// </summary>
	protected void RestartGame(Action betweenRuns = null)
	{
		Player.Execute("quit");
		if (betweenRuns != null)
		{
			betweenRuns();
		}
		Player.Reset();
		Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
		StartGame();
	}

	/// <summary>
	/// Runs frames until the condition holds; the game's threads (time server, downloads) get a
	/// little wall-clock time between frames.
	/// </summary>
	protected static void RunUntil(Func<bool> condition, int maxFrames = 600)
	{
		for (int i = 0; i < maxFrames && !condition(); i++)
		{
			Player.RunFrames(1);
			Thread.Sleep(5);
		}
		Assert.True(condition(), "the condition did not hold within " + maxFrames + " frames");
	}

	public virtual void Dispose()
	{
		Player.Reset();
		if (Directory.Exists(dataPath))
		{
			Directory.Delete(dataPath, true);
		}
	}
}
