/// <summary>
/// Which intro MapScene plays when it starts. The PP_ and FROM_RESULTS names that other scenes set
/// share the value of the intro MapScene plays for them.
/// </summary>
public enum MapIntroEnum
{
	FIRST_TIME,
	EXPEDITION_QUIT,
	NON_EXPEDITION,
	LEVEL_COMPLETE,

	PP_EXPEDITION_QUIT = EXPEDITION_QUIT,
	PP_NON_EXPEDITION = NON_EXPEDITION,
	FROM_RESULTS = LEVEL_COMPLETE,
}
