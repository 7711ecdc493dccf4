/*
 * Completes m_delay seconds after Play through a LeanTween delayed call, and does nothing else.
 */
using UnityEngine;

public class DelayComplete : PlayAndComplete {

	public float m_delay = 1;

	public override void Play()
	{
		LeanTween.delayedCall(m_delay, Complete);
	}

}
