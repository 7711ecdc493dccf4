/*
 * Counts taps from several rapid-tap trackers and emits TapsCompleteSignal, passing itself, when
 * the count reaches m_taps. After firing it disables itself, and OnDisable drops its tracker
 * connections.
 */
using System.Collections.Generic;
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class SignalOnTapCount : MonoBehaviour
{
	public int m_taps = 20;
	public Signal<SignalOnTapCount> TapsCompleteSignal = new Signal<SignalOnTapCount>();
	public RapidTapTracker[] m_tapTrackers;
	private int _tapCount;
	private List<SignalConnection> _signalConnections = new List<SignalConnection>();

	private void Start()
	{
		_tapCount = 0;
		foreach(var tracker in m_tapTrackers)
		{
			_signalConnections.Add(tracker.tappedSignal.connect(IncrementCount));
		}
	}

	private void OnDisable()
	{
		foreach(SignalConnection signalConnection in _signalConnections)
		{
			signalConnection.dispose();
		}
		_signalConnections.Clear();
	}

	private void IncrementCount()
	{
		_tapCount++;
		// The equality test means the signal fires once, exactly on the tap that reaches the
		// target.
		if(_tapCount == m_taps)
		{
			TapsCompleteSignal.emit(this);
			// Disabling here runs OnDisable, which disconnects the trackers so later taps are not
			// counted.
			enabled = false;
		}
	}
}
