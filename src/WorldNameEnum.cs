/// <summary>
/// The map's worlds. A world's value picks its five level slots (value * 5 through value * 5 + 4)
/// and is written into the save file.
/// </summary>
public enum WorldNameEnum
{
	NONE = -1,
	FARM = 0,
	BAY = 1,
	TUNDRA = 2,
	JUNGLE = 3,
}
