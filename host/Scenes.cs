using System;
using System.Collections.Generic;

/// <summary>The scenes the scripts load, by name; each builds its objects in code.</summary>
public static partial class Scenes
{
	public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
	{
		{ "LaunchPage", LaunchPage }, { "HomePage", HomePage }, { "LoadingPage", LoadingPage }, { "StoryPage", StoryPage }, { "MapPage", MapPage },
		{ "level1", Level1 }, { "level2", Level2 }, { "level3", Level3 }, { "level4", Level4 }, { "level5", Level5 }, { "level6", Level6 },
	};
}

/// <summary>The prefabs the scripts load from Resources, by path.</summary>
public static partial class Prefabs
{
	public static void Register()
	{
		RegisterFront();
		RegisterLevels12();
		RegisterLevels35();
		RegisterLevels46();
	}
}
