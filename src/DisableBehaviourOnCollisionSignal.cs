/*
 * Listens to an emitter's collision signal and on each collision either flips a target behaviour's
 * enabled state or switches it off once and stops listening.
 */
using UnityEngine;

using com.bravavel.util;

public class DisableBehaviourOnCollisionSignal : MonoBehaviour
{
	SignalConnection _signalConnection;
	
	public OnCollisionEnterEmitSignal m_emitter;
	public MonoBehaviour m_behaviour;
	public bool m_toggle;
	
	void Awake()
	{
		_signalConnection = m_emitter.OnCollisionSignal.connect(Disable, false);
	}
	
	void OnDestroy() {
		if(_signalConnection != null)
		{
			_signalConnection.dispose();
		}
    }
	
	void Disable(Collision collision)
	{
		// Toggle mode keeps the connection, so every collision flips the state again.
		if(m_toggle)
		{
			m_behaviour.enabled = !m_behaviour.enabled;
		}
		else
		{
			m_behaviour.enabled = false;
			// Nulled after disposal so OnDestroy does not dispose it a second time.
			_signalConnection.dispose();
			_signalConnection = null;
		}
	}
}
