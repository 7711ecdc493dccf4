/*
 * Plays m_playAndComplete whenever the trigger-enter emitter fires, whatever collider entered,
 * only the first time if m_oneShot is set. Awake connects to m_emitter. The emitter setter
 * disposes any current connection and reconnects to a new emitter that is not null.
 */
using UnityEngine;
using com.bravavel.util;

public class PlayOnTriggerEnterSignal : MonoBehaviour
{
	public OnTriggerEnterEmitSignal emitter
	{
		get 
		{
			return m_emitter;
		}
		set 
		{
			if (_signalConnection != null)
			{
				_signalConnection.dispose();
			}
			m_emitter = value;
			if (m_emitter != null)
			{
				_signalConnection = m_emitter.OnTriggerSignal.connect (Play, false);
			}
		}
	}
	public OnTriggerEnterEmitSignal m_emitter;
	public PlayAndComplete m_playAndComplete;
	public bool m_oneShot = true;

	private SignalConnection _signalConnection;
	
	void Awake()
	{
		_signalConnection = m_emitter.OnTriggerSignal.connect (Play, false);
	}
	
	void OnDestroy()
	{
		if (_signalConnection != null)
			_signalConnection.dispose();
	}
	
	void Play(Collider collider)
	{
		m_playAndComplete.Play ();
		
		if (m_oneShot)
		{
			_signalConnection.dispose();
			// Nulling the connection lets OnDestroy skip it.
			_signalConnection = null;
		}
	}
}
