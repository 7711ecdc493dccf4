/*
 * Grows the target by a fixed vector each time the tap tracker reports a tap. The connection is
 * made in Awake and dropped in OnDestroy.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class ScaleOnTapSignal : MonoBehaviour
{
	public Transform m_target;
	public Vector3 m_amount;
	public RapidTapTracker m_tapTracker;
	private SignalConnection _signalConnection;

	private void Awake()
	{
		_signalConnection = m_tapTracker.tappedSignal.connect(Scale);
	}

	private void OnDestroy()
	{
		_signalConnection.dispose();
	}

	private void Scale()
	{
		// The growth adds up; for example, with an amount of (0.1,0.1,0) ten taps add 1 to both x
		// and y.
		m_target.localScale += m_amount;
	}
}
