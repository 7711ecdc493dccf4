/// <summary>
/// Badges on the map; the order must match MapBadgeController.m_badges.
/// </summary>
public enum MapBadgeEnum
{
	Chase,
	Everest,
	Marshall,
	Rocky,
	Rubble,
	Skye,
	Zuma,
}
