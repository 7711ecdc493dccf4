/// <summary>
/// Location names for the levels, as MapScene's level intros use them. Constants rather than an
/// enum, so they can be case labels in a switch over LevelNameEnum.
/// </summary>
public static class LevelEnum
{
	/// <summary>
	/// Each constant is one LevelNameEnum value. Together they take every value from 0 to 19 once,
	/// in order, so all of them can be case labels in one switch.
	/// </summary>
	public const LevelNameEnum AMUSEMENT = LevelNameEnum.MikeBeaver_3;
	public const LevelNameEnum LIGHTHOUSE = LevelNameEnum.RayBear_4;
	public const LevelNameEnum LOOKOUT = LevelNameEnum.ElGorilla_5;
	public const LevelNameEnum LIGHTHOUSE_CHEF = LevelNameEnum.HappyChicken_6;
	public const LevelNameEnum LIGHTHOUSE_LIGHT_3 = LevelNameEnum.HenrySquirrel_1;
	/// <summary>
	/// JUNGLE is 5, the first Bay slot, since 5 / 5 = 1.
	/// </summary>
	public const LevelNameEnum JUNGLE = LevelNameEnum.RalphBee_7;
	/// <summary>
	/// TOWER's value 6 is shared by LevelNameEnum.SeaChicken, so one switch cannot label both.
	/// </summary>
	public const LevelNameEnum TOWER = LevelNameEnum.HappyChicken_1;
	public const LevelNameEnum TOWER_CHEF = LevelNameEnum.ElGorilla_1;
	public const LevelNameEnum VOLCANO = LevelNameEnum.MikeBeaver_1;
	public const LevelNameEnum VOLCANO_SUB = LevelNameEnum.RalphBee_1;
	/// <summary>
	/// VOLCANO_JETPACK is 10, the first Tundra slot, since 10 / 5 = 2.
	/// </summary>
	public const LevelNameEnum VOLCANO_JETPACK = LevelNameEnum.ZuriePenguin_1;
	public const LevelNameEnum AIRPORT_JETPACK = LevelNameEnum.GingerPolarBear_4;
	public const LevelNameEnum AIRPORT_SUB = LevelNameEnum.RayBear_2;
	public const LevelNameEnum AIRPORT_CAFE = LevelNameEnum.GingerPolarBear_1;
	public const LevelNameEnum AIRPORT = LevelNameEnum.HenrySquirrel_2;
	/// <summary>
	/// CITY_DOWNTOWN is 15, the first Jungle slot, since 15 / 5 = 3.
	/// </summary>
	public const LevelNameEnum CITY_DOWNTOWN = LevelNameEnum.GingerPolarBear_2;
	public const LevelNameEnum CITY_BEACH = LevelNameEnum.ZurieAndGinger;
	public const LevelNameEnum CITY_DOWNTOWN_CHASE = LevelNameEnum.GingerPolarBear_3;
	public const LevelNameEnum CITY_SUB = LevelNameEnum.ZuriePenguin_3;
	public const LevelNameEnum MOUNTAIN_RED_KEY = LevelNameEnum.ZuriePenguin_4;
}
