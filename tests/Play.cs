using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene for one test, with its own PlayerPrefs file, player id and seed, and
/// drives it with the example's commands.
/// </summary>
public abstract class Play : IDisposable
{
	readonly string prefs = Path.GetTempFileName();

	protected Play()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		Environment.SetEnvironmentVariable("UNITY_OFFLINE", null);
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
		Environment.SetEnvironmentVariable("UNITY_LANGUAGE", null);
		SystemInfo.deviceUniqueIdentifier = Guid.NewGuid().ToString();
		Advertisement.NextResult = ShowResult.Finished;
		UnityPurchasing.Paid = false;
		UnityEngine.Random.InitState(1);
		Program.Start();
	}

	public void Dispose()
	{
		File.Delete(prefs);
	}

	protected static void Run(params string[] commands)
	{
		foreach (string c in commands)
			Program.Execute(c);
	}

	protected static string Show()
	{
		return Program.Show();
	}

	/// <summary>The first component of type T in the scene, active or not.</summary>
	protected static T Find<T>(string name = null)
	{
		return Scene.Root.GetComponentsInChildren<T>(true).First(c => name == null || ((Component)(object)c).name == name);
	}

	protected static string Prefs(string key)
	{
		return PlayerPrefs.GetInt(key, -1).ToString();
	}

	/// <summary>Runs frames one by one until the condition holds, failing after max frames.</summary>
	protected static void WaitUntil(Func<bool> condition, int max, string what)
	{
		for (int i = 0; i < max && !condition(); i++)
			Run("wait 1");
		Assert.True(condition(), what + " within " + max + " frames");
	}

	/// <summary>Taps to the title screen, then Play, and waits until the run is under way.</summary>
	protected static void StartRun()
	{
		Run("tap Tap", "wait 60", "tap Play", "wait 60");
	}
}
