/// <summary>
/// Level marker states as stored in GlobalSettings.levelStates: 2 is a level shown as new.
/// </summary>
public enum StateEnum
{
	LEVEL_NEW = 2,
}
