/*
 * Marks m_rescueReward as earned each time the emitter's trigger-enter signal fires, whatever
 * collider entered. The connection made in Awake is disposed in OnDestroy.
 */
using UnityEngine;
using com.bravavel.util;

/// <summary>
/// grants a reward upon trigger enter
/// </summary>
public class RewardOnTriggerEnter : MonoBehaviour 
{
	public RescueRewards m_rescueReward = RescueRewards.PocketPeeker;
	public OnTriggerEnterEmitSignal m_emitter;

	private SignalConnection _signalConnection;

	void Awake()
	{
		this._signalConnection = m_emitter.OnTriggerSignal.connect(Award, false);
	}

	void OnDestroy()
	{
		this._signalConnection.dispose();
	}

	private void Award(Collider collider)
	{
		GlobalSettings.rewardEarnedState[m_rescueReward] = true;
	}
}
