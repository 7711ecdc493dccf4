/// <summary>
/// Every reward in the game, in GlobalSettings' order, numbered from 0 with no gaps. None marks an
/// empty slot; it must stay last, since GlobalSettings.HasReward checks every value before it.
/// Written into the save file.
/// </summary>
public enum RescueRewards
{
	SuperSub,
	IcySliders,
	PocketPeeker,
	ReelHerIn,
	ZoominZuma,
	MasterDigger,
	TapHammer,
	BeeSleeper,
	AirOinker,
	SilverLining,
	FixerPup,
	HighFlyingFetch,
	PowerPlower,
	FarmComplete,
	BayComplete,
	TundraComplete,
	AllComplete,
	ToyingAround,
	EyeInTheSky,
	SpiderPup,
	HideAndSeekChamp,
	MysteryEgg,
	SkyeFlying,
	DanceMaster,
	JungleComplete,
	None,
}
