using UnityEngine;

public static partial class Scenes
{
	static void LaunchPage()
	{
	}

	static void HomePage()
	{
	}

	static void LoadingPage()
	{
	}

	static void StoryPage()
	{
	}

	static void MapPage()
	{
	}

}

public static partial class Prefabs
{
	static void RegisterFront()
	{
	}
}
