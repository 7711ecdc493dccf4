/// <summary>
/// Values ResultsScene writes into GlobalSettings.levelStates.
/// </summary>
public enum LevelStateEnum
{
	NOT_COMPLETE = 0,
	UNLOCKED = 1,
	COMPLETE_NO_STARS = 3,
	COMPLETE_ALL_STARS = 4,
}
