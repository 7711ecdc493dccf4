using UnityEngine;
using com.bravavel.util;

/// <summary>
/// monitors a list of WipeSections and grants a reward once they've all been wiped
/// </summary>
public class RewardOnWipeAll : MonoBehaviour
{
	public RescueRewards m_rescueReward = RescueRewards.MasterDigger;
	public WipeSection[] m_wipeSections;
	protected Disposer _disposer;
	private int _wipedCount;

	/// <summary>
	/// Subscribes to every section here, so the list must be filled in before Awake runs; a section
	/// listed twice is counted twice.
	/// </summary>
	void Awake()
	{
		this._disposer = gameObject.AddComponent<Disposer>();

		foreach (WipeSection section in m_wipeSections)
		{
			this._disposer.connect(section.WipedSignal, IncrementWiped);
		}
	}

	private void IncrementWiped()
	{
		this._wipedCount++;

		// The count is compared against the array length, so the reward is granted once every
		// listed entry has signalled once.
		if (this._wipedCount == m_wipeSections.Length)
		{
			// everything is wiped, so we can give our reward and go home
			GlobalSettings.rewardEarnedState[m_rescueReward] = true;
			// Disposing drops all section connections, so later wipe signals stop incrementing the
			// count.
			this._disposer.dispose();
		}
	}
}
