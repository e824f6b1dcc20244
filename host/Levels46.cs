using UnityEngine;

public static partial class Scenes
{
	static void Level4()
	{
	}

	static void Level6()
	{
	}

}

public static partial class Prefabs
{
	static void RegisterLevels46()
	{
	}
}
