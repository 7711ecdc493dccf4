/*
 * Plays m_playAndComplete when the emitter reports a click. With m_oneShot set, it disconnects
 * after the first play. Assigning emitter swaps the connection to the new emitter.
 */
using UnityEngine;
using com.bravavel.util;

public class PlayOnMouseDownSignal : MonoBehaviour
{

	public OnMouseDownSignal emitter
	{
		get
		{
			return m_emitter;
		}
		set
		{
			// The old connection is dropped before reconnecting, so a swapped-out emitter no
			// longer triggers Play.
			if(_signalConnection != null)
			{
				_signalConnection.dispose();
			}

			m_emitter = value;

			if(m_emitter != null)
			{
				_signalConnection = m_emitter.ClickedSignal.connect(Play, false);
			}
		}
	}

	[SerializeField]
	private OnMouseDownSignal m_emitter;

	public PlayAndComplete m_playAndComplete;
	public bool m_oneShot = true;

	private SignalConnection _signalConnection;

	void Awake()
	{
		// Connects the emitter assigned in the Inspector; the setter is not run for serialized
		// values.
		_signalConnection = m_emitter.ClickedSignal.connect(Play, false);
	}

	void OnDestroy()
	{
		if(_signalConnection != null)
		{
			_signalConnection.dispose();
		}
	}

	private void Play()
	{
		m_playAndComplete.Play();

		if(m_oneShot)
		{
			_signalConnection.dispose();
			// Clearing the reference stops OnDestroy and the setter from disposing it a second
			// time.
			_signalConnection = null;
		}
	}

}
