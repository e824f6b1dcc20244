using UnityEngine;

public static partial class Scenes
{
	static void Level1()
	{
	}

	static void Level2()
	{
	}

}

public static partial class Prefabs
{
	static void RegisterLevels12()
	{
	}
}
