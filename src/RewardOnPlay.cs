/*
 * Marks m_reward as earned in the global reward state, then completes at once.
 */
using UnityEngine;

public class RewardOnPlay : PlayAndComplete
{
	public RescueRewards m_reward = RescueRewards.PocketPeeker;

	public override void Play()
	{
		GlobalSettings.rewardEarnedState[this.m_reward] = true;
		this.Complete();
	}
}
