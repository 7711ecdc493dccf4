/*
 * Grants a reward when the tap counters finish in the exact order of m_emitters. Each counter's
 * completion calls Increment, which only moves forward when the expected emitter reports.
 */
using System.Collections.Generic;
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class RewardOnTapCompleteOrder : MonoBehaviour
{
	public SignalOnTapCount[] m_emitters;
	public RescueRewards m_reward = RescueRewards.IcySliders;
	private int _currentIndex;
	public List<SignalConnection> _signalConnections = new List<SignalConnection>();

	private void Awake()
	{
		foreach(SignalOnTapCount tapCount in m_emitters)
		{
			_signalConnections.Add(tapCount.TapsCompleteSignal.connect(Increment));
		}
	}

	private void Increment(SignalOnTapCount emitter)
	{
		// An emitter that finishes out of turn is ignored. The bounds check means a completion
		// after the last one does nothing.
		if (_currentIndex < m_emitters.Length && emitter == m_emitters[_currentIndex])
		{
			_currentIndex++;
			if (_currentIndex == m_emitters.Length)
			{
				GlobalSettings.rewardEarnedState[m_reward] = true;
			}
		}
	}

	private void OnDestroy()
	{
		foreach(SignalConnection signalConnection in _signalConnections)
		{
			signalConnection.dispose();
		}
		_signalConnections.Clear();
	}
}
