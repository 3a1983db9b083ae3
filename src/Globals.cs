/// <summary>
/// Values that outlive a scene load.
/// </summary>
public static class Globals
{
	// 1-based: level 1 is GameSceneController.totalLevels [0].
	public static int currentLevelNumber = 1;
}
