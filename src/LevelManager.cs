/*
 * When the finish trigger fires, emits VictorySignal and destroys the finish object.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.util;

public class LevelManager : MonoBehaviour, IHaveAVictorySignal
{
	public OnTriggerEnterEmitSignal m_finish;
	
	private Signal _victorySignal = new Signal();
	
	private SignalConnection _onTriggerSignalConnection;

	public Signal VictorySignal
	{
		get
		{
			return _victorySignal;
		}
	}

	private void Awake()
	{
		// The connection is kept so OnDestroy can remove exactly this handler.
		_onTriggerSignalConnection = m_finish.OnTriggerSignal.connect(FinishHandler, false);
	}

	private void OnDestroy()
	{
		m_finish.OnTriggerSignal.disconnect(_onTriggerSignalConnection);
	}

	private void FinishHandler(Collider other)
	{
		VictorySignal.emit();
		// Destroying the finish object ends its trigger, so later entries do not emit victory
		// again after this frame.
		Destroy(m_finish.gameObject);
	}
}
