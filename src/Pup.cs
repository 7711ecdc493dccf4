/// <summary>
/// The pups a scene can show. The order must match PupModelSelector.m_pupPrefabs and the columns of
/// ConsumeTreatOnCollision.CONSUME, whose last two columns reuse Chase's and Marshall's lines.
/// </summary>
public enum Pup
{
	Chase,
	Everest,
	Marshall,
	Rocky,
	Rubble,
	Skye,
	Zuma,
	Chase2,
	Marshall2,
}
