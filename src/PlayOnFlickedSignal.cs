/*
 * Calls m_playAndComplete.Play when the serialized Flickable emits its flicked signal. With
 * m_oneShot set, the connection is disposed after the first play and nulled so OnDestroy skips it.
 */
using UnityEngine;
using com.bravavel.util;

public class PlayOnFlickedSignal : MonoBehaviour
{
	[SerializeField]
	private Flickable m_emitter;
	public PlayAndComplete m_playAndComplete;
	public bool m_oneShot = true;

	private SignalConnection _signalConnection;

	void Awake()
	{
		this._signalConnection = this.m_emitter.FlickedSignal.connect(Play, false);
	}

	void OnDestroy()
	{
		if (this._signalConnection != null)
			this._signalConnection.dispose();
	}

	void Play()
	{
		this.m_playAndComplete.Play();

		if (this.m_oneShot)
		{
			this._signalConnection.dispose();
			this._signalConnection = null;
		}
	}
}
