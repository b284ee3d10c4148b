/*
 * Static run-wide state: whether the stage is story or challenge, the pause flag that P toggles,
 * and a camera-travel flag.
 */
using UnityEngine;

public static class GameFlow
{
	public enum StageType{Story, Challenge};
	public static StageType stageType = StageType.Story;
	public static bool pause;
	public static bool onCameraTravel;

	public static void CheckRecords()
	{

	}

}
