/*
 * Grants m_reward only if m_first's trigger fires before any in m_others. Any other trigger firing
 * first disables the component, and OnDisable disposes every connection, so later triggers do
 * nothing.
 */
using UnityEngine;
using com.bravavel.util;

public class RewardOnTriggerEnterSignalFirst : MonoBehaviour {

	public RescueRewards m_reward = RescueRewards.AirOinker;
	public OnTriggerEnterEmitSignal m_first;
	public OnTriggerEnterEmitSignal[] m_others;

	private Disposer _disposer;
	
	void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
	}
	
	void Start()
	{
		_disposer.connect(m_first.OnTriggerSignal, Reward);
		
		foreach(OnTriggerEnterEmitSignal item in m_others)
		{
			// The lambda takes a Collider to match the signal's type.
			_disposer.connect(item.OnTriggerSignal, (Collider c) => 
			                    {
				enabled = false;
			});
		}
	}
	
	void OnDisable()
	{
		_disposer.dispose();
	}
	
	private void Reward(Collider c)
	{
		GlobalSettings.rewardEarnedState[m_reward] = true;
		enabled = false;
	}

}
