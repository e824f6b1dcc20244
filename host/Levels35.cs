using UnityEngine;

public static partial class Scenes
{
	static void Level3()
	{
	}

	static void Level5()
	{
	}

}

public static partial class Prefabs
{
	static void RegisterLevels35()
	{
	}
}
