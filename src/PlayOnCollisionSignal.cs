/*
 * Plays a step when an emitter reports a collision; in one-shot mode it disconnects after the
 * first collision, otherwise it plays on every collision.
 */
using UnityEngine;

using com.bravavel.util;

public class PlayOnCollisionSignal : MonoBehaviour
{
	SignalConnection _signalConnection;
	
	public OnCollisionEnterEmitSignal m_emitter;
	public PlayAndComplete m_playAndComplete;
	public bool m_oneShot = true;
	
	void Awake()
	{
		_signalConnection = m_emitter.OnCollisionSignal.connect(Play, false);
	}
	
	void OnDestroy() {
		if(_signalConnection != null)
		{
			_signalConnection.dispose();
		}
    }
	
	void Play(Collision collision)
	{
		m_playAndComplete.Play();
		if (m_oneShot) {
			_signalConnection.dispose();
			// Nulled so OnDestroy does not dispose it again.
			_signalConnection = null;
		}
	}
}
