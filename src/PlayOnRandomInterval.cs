/*
 * Replays a PlayAndComplete over and over, waiting a random time between the minimum and maximum
 * after each completion. The completion signal is connected only while the component is enabled.
 */
using System;
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class PlayOnRandomInterval : MonoBehaviour
{
	private SignalConnection _signalConnection;

	public PlayAndComplete m_playAndComplete;
	public float m_minimumTime = 3f;
	public float m_maximumTime = 7.5f;
	private float _nextPlayTime;
	private bool _complete;

    private void OnEnable()
	{
		_signalConnection = m_playAndComplete.CompletedSignal.connect(CompleteHandler);
		// Calling the handler directly arms the first play, so it starts within 3 to 7.5 seconds
		// by default rather than waiting for a completion.
		CompleteHandler();
	}

	private void OnDisable()
	{
		_signalConnection.dispose();
	}

	private void Update()
	{
		// The _complete flag stops Play from being called again until CompletedSignal reports that
		// the previous run has finished.
		if (_complete && Time.time > _nextPlayTime) {
			_complete = false;
			m_playAndComplete.Play();
		}
	}

	private void CompleteHandler() {
		_nextPlayTime = Time.time + UnityEngine.Random.Range (m_minimumTime, m_maximumTime);
		_complete = true;
	}
}
