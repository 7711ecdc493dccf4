/// <summary>
/// The map's levels. A value indexes GlobalSettings.levelStates and value / 5 is its world, so the
/// five levels of each world follow one another in the order Farm, Bay, Tundra, Jungle. Inside a
/// world the levels keep MapLevel's order. Comments give the game scene each level loads.
/// </summary>
public enum LevelNameEnum
{
	None = -1,

	// Farm
	MikeBeaver_3 = 0,		// GiveADogABone
	RayBear_4 = 1,			// PigPenPickle
	ElGorilla_5 = 2,		// UpPupAndAway
	HappyChicken_6 = 3,		// PopcornChicken
	HenrySquirrel_1 = 4,	// ComeHomePigs

	// Bay
	RalphBee_7 = 5,			// SleepyBees
	HappyChicken_1 = 6,		// SeaChicken
	ElGorilla_1 = 7,		// UnsinkTheCapn
	MikeBeaver_1 = 8,		// WaterKitty
	RalphBee_1 = 9,			// StrandedDolphin

	// Tundra
	ZuriePenguin_1 = 10,	// LostPenguins
	GingerPolarBear_4 = 11,	// DeepSnow
	RayBear_2 = 12,			// CmonCali
	GingerPolarBear_1 = 13,	// OhDeer
	HenrySquirrel_2 = 14,	// IntoTheCave

	// Jungle
	GingerPolarBear_2 = 15,	// MonkeyBusiness
	ZurieAndGinger = 16,	// SpotTheCapn
	GingerPolarBear_3 = 17,	// TempleTrouble
	ZuriePenguin_3 = 18,	// BabyBird
	ZuriePenguin_4 = 19,	// PrimatePursuit

	SeaChicken = HappyChicken_1,
}
