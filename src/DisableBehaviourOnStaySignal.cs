/*
 * On each stay signal from the emitter, flips m_behaviour's enabled flag if m_toggle is set.
 * Otherwise it disables the behaviour once and drops the connection.
 */
using UnityEngine;
using com.bravavel.util;

public class DisableBehaviourOnStaySignal : MonoBehaviour 
{
	public MonoBehaviour m_behaviour;
	public bool m_toggle;
	public SignalOnTriggerStay m_emitter;

	private SignalConnection _signalConnection;

	void Awake()
	{
		this._signalConnection = m_emitter.StaySignal.connect(Disable, false);	
	}
	
	void OnDestroy()
	{
		if (_signalConnection != null)
			_signalConnection.dispose();
	}
	
	void Disable()
	{
		if (m_toggle)
		{
			m_behaviour.enabled = !m_behaviour.enabled;
		}
		else
		{
			m_behaviour.enabled = false;
			// The connection is nulled after disposal so OnDestroy skips disposing it again.
			_signalConnection.dispose();
			_signalConnection = null;
		}
	}
}
