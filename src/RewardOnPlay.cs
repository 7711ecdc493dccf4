using UnityEngine;

public class RewardOnPlay : PlayAndComplete
{
	public RescueRewards m_reward = RescueRewards.PocketPeeker;

	/// <summary>
	/// Unlike the other players here, this never calls Complete, so its completion signal is never
	/// emitted.
	/// </summary>
	public override void Play()
	{
		GlobalSettings.rewardEarnedState[this.m_reward] = true;
	}
}
