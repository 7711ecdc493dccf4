/*
 * Tracks a run between a start and an end trigger and reports victory when the end is reached.
 * ResetPath, run on each enable, listens only to the start; PathStartedHandler swaps that for the
 * end trigger and the counter's empty signal. Reaching the end disconnects both and emits
 * VictorySignal, while the counter emptying first re-emits NoCollidersSignal and, unless
 * m_isContinuous, resets the path so the start must be entered again.
 */
using UnityEngine;
using com.bravavel.util;

public class Pather : MonoBehaviour, IHaveAVictorySignal
{
	public CurrentTriggerCounter m_counter;
	public OnTriggerEnterEmitSignal m_start, m_end;
	public bool m_isContinuous;
	
	public Signal VictorySignal { get { return _victorySignal; } }
	private Signal _victorySignal = new Signal();

	SignalConnection _noCollidersSignalConnection;
	public Signal NoCollidersSignal { get { return _noCollidersSignal; } }
	private Signal _noCollidersSignal = new Signal();
	SignalConnection _startSignalConnection, _endSignalConnection;

	void OnEnable() { ResetPath(); }

	void OnDisable()
	{
		// The start field is cleared after disconnecting, so the next ResetPath reconnects start.
		if (_startSignalConnection != null) { m_start.OnTriggerSignal.disconnect(_startSignalConnection); _startSignalConnection = null; }
		if (_endSignalConnection != null) { m_end.OnTriggerSignal.disconnect(_endSignalConnection); }
		if (_noCollidersSignalConnection != null) { m_counter.NoCollidersSignal.disconnect(_noCollidersSignalConnection); }
	}

	public void ResetPath()
	{
		// The null check keeps repeated ResetPath calls from connecting the start handler twice.
		if (_startSignalConnection == null) { _startSignalConnection = m_start.OnTriggerSignal.connect(PathStartedHandler); }
		
		if (_endSignalConnection != null)
		{
			m_end.OnTriggerSignal.disconnect(_endSignalConnection);
			_endSignalConnection = null;
		}		
		
		if (_noCollidersSignalConnection != null)
		{
			m_counter.NoCollidersSignal.disconnect(_noCollidersSignalConnection);
			_noCollidersSignalConnection = null;
		}
		// A ChainTrigger on the start object is reset too, leaving only its own collider enabled.
		if (m_start.GetComponent<ChainTrigger>() != null) { m_start.GetComponent<ChainTrigger>().ResetChain(); }
	}

	void NoCollidersHandler()
	{
		NoCollidersSignal.emit();
		if (!m_isContinuous) { ResetPath(); }
	}
	
	void PathStartedHandler(Collider collider)
	{
		// With the start handler gone, further start entries are ignored until ResetPath runs.
		m_start.OnTriggerSignal.disconnect(_startSignalConnection);
		_startSignalConnection = null;

		_endSignalConnection = m_end.OnTriggerSignal.connect(PathEndedHandler);
		_noCollidersSignalConnection = m_counter.NoCollidersSignal.connect(NoCollidersHandler);
	}
	
	void PathEndedHandler(Collider collider)
	{
		m_end.OnTriggerSignal.disconnect(_endSignalConnection);
		_endSignalConnection = null;

		m_counter.NoCollidersSignal.disconnect(_noCollidersSignalConnection);
		_noCollidersSignalConnection = null;

		VictorySignal.emit();
	}
}
