using System;
using System.IO;
using UnityEngine;

// Each test starts on a reset engine with an empty folder for saved progress.
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Directory.CreateDirectory(dataPath);
		Application.persistentDataPath = dataPath;
		Host.Reset();
		UnityEngine.Random.InitState(1);
	}

	public void Dispose()
	{
		Host.Reset();
		Directory.Delete(dataPath, true);
	}
}
