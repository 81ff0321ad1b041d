using System;
using System.IO;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a reset engine with a save folder of its own.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath;

	protected EngineTest()
	{
		dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		Player.Reset();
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
