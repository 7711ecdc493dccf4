using UnityEngine;

/// <summary>
/// just award a specific reward when this object starts
/// </summary>
public class RewardOnStart : MonoBehaviour
{
	public RescueRewards m_rescueReward = RescueRewards.PocketPeeker;

	/// <summary>
	/// Sets the flag each time the object starts, so repeats are harmless.
	/// </summary>
	void Start()
	{
		GlobalSettings.rewardEarnedState[m_rescueReward] = true;
	}
}
