using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started as a user starts it (the host's scenes and typed commands), with its own saved
/// data, keeping every line it prints.
/// </summary>
public class Play
{
	public readonly List<string> log = new List<string>();
	public readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// Starts at a scene; past the launch page, as a player who came from it (its store ids) with
	/// the run's routing values fresh.
	/// </summary>
	public Play(string scene = "LaunchPage", string dataPath = null, Action setup = null)
	{
		PlayerLoop.Reset();
		Messenger.Cleanup();
		BasePageManager.loadedSprite.Clear();
		BasePageManager.sharedData.Clear();
		UnityEngine.Random.InitState(1);
		Application.persistentDataPath = this.dataPath = dataPath ?? this.dataPath;
		Debug.output = log.Add;
		UnlockManager.full_version = "full_version";
		UnlockManager.all_content = "all_content";
		UnlockManager.all_level = "all_level";
		UnlockManager.no_ads = "no_ads";
		UnlockManager.loadingScenes = string.Empty;
		UnlockManager.returnMap = false;
		UnlockManager.rateUsNum = 0;
		UnlockManager.currentLv = 1;
		AudioListener.volume = 1;
		if (setup != null) setup();
		Host.Start(scene);
	}

	/// <summary>Carries out typed commands, one a line.</summary>
	public Play Do(params string[] commands)
	{
		foreach (string c in commands) Host.Execute(c);
		return this;
	}

	public bool Logged(string part) { return log.Any(l => l.Contains(part)); }

	public int Count(string part) { return log.Count(l => l.Contains(part)); }

	public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

	public GameObject Find(string path) { return GameObject.Find("/" + path); }

	public T Get<T>(string path) { return Host.Find(path).GetComponent<T>(); }
}
