/*
 * Plays its member steps either all at once or, with m_chain, one after another, and completes
 * once every member has reported completion.
 */
using System;
using com.bravavel.util;
using System.Collections.Generic;

public class PlayAndCompleteGroup : PlayAndComplete {
	public string m_name = String.Empty;
	public bool m_playOnStart;
	public PlayAndComplete[] m_members;
	public bool m_chain;
	
	private int _completeCount;
	
	private List<SignalConnection> _signalConnections = new List<SignalConnection>();
	
	void Start() {
		if (m_playOnStart) {
			Play();
		}
	}
	
	void OnDestroy() {
		CleanupSignals();
	}

	public override void Play() {
		_completeCount = 0;
		// Disposes the connections from an earlier run, so stale completions cannot advance the
		// new count.
		CleanupSignals();
		if (m_chain) {
			PlayAndComplete next = m_members[0];
			// The connection is made before Play, so a member that completes inside its own Play
			// is still counted.
			_signalConnections.Add(next.CompletedSignal.connect(IncremementComplete, false).once());
			next.Play();
		} else {
			foreach (PlayAndComplete playAndComplete in m_members) {
				_signalConnections.Add(playAndComplete.CompletedSignal.connect(IncremementComplete, false).once());
				playAndComplete.Play();
			}
		}
	}
	
	private void IncremementComplete() {
		_completeCount++;
		// With three chained members, completions 1 and 2 start members 1 and 2, and the third
		// makes the count equal Length, which completes the group.
		if (_completeCount == m_members.Length) {
			CleanupSignals();
			Complete();
		} else if (m_chain) {
			PlayAndComplete next = m_members[_completeCount];
			_signalConnections.Add(next.CompletedSignal.connect(IncremementComplete, false).once());
			next.Play();
		}
	}
	
	private void CleanupSignals() {
		foreach (SignalConnection sc in _signalConnections) {
			sc.dispose();
		}
		_signalConnections.Clear();
	}
}
