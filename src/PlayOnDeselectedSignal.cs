/*
 * Plays the step each time the SelectAndDrag emitter is deselected, or only on the first deselect
 * when m_oneShot is set.
 */
using UnityEngine;
using com.bravavel.util;

public class PlayOnDeselectedSignal : MonoBehaviour {

	public bool m_oneShot = true;

	[SerializeField]
	private SelectAndDrag m_emitter;
	private SignalConnection _signalConnection;

	public PlayAndComplete m_playAndComplete;

	void Awake() {
		_signalConnection = m_emitter.DeselectedSignal.connect(Play);
	}

	void OnDestroy() {
		if ( _signalConnection != null ) {
			_signalConnection.dispose();
		}
	}

	private void Play() {
		m_playAndComplete.Play();

		if ( m_oneShot ) {
			// Nulling the connection lets OnDestroy skip a second dispose.
			_signalConnection.dispose();
			_signalConnection = null;
		}
	}

}
