/// <summary>
/// A level's badge in AchievementManager, stored as its int value. NONE must stay the lowest.
/// </summary>
public enum AwardBadge
{
	NONE = 0,
}
