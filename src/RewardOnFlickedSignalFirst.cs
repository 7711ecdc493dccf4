/*
 * Grants m_reward only if m_first is flicked before any of m_others. Any other flick first
 * disables the component, and OnDisable disposes every connection, so later flicks do nothing.
 */
using UnityEngine;
using com.bravavel.util;

public class RewardOnFlickedSignalFirst : MonoBehaviour
{

	public RescueRewards m_reward = RescueRewards.AirOinker;
	public Flickable m_first;
	public Flickable[] m_others;

	private Disposer _disposer;

	void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
	}

	void Start()
	{
		// Connections are made in Start because the Disposer is added in Awake.
		_disposer.connect(m_first.FlickedSignal, Reward);

		foreach(Flickable flickable in m_others)
		{
			_disposer.connect(flickable.FlickedSignal, () => 
			    {
					enabled = false;
				});
		}
	}

	void OnDisable()
	{
		_disposer.dispose();
	}

	private void Reward()
	{
		GlobalSettings.rewardEarnedState[m_reward] = true;
		enabled = false;
	}

}
