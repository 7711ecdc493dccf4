/*
 * Eases a projector's far clip plane toward m_endFarPlane over m_duration seconds, but reports
 * completion as soon as Play is called, not when the animation ends.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using System.Collections;

public class LerpProjectorFarPlaneOnPlay : PlayAndComplete
{
	public Projector m_projector;

	public float m_endFarPlane = 3;
	public float m_duration = 1;

	public override void Play()
	{
		// Stopping by name first means a second Play restarts the animation instead of running two
		// at once.
		StopCoroutine("LerpFarPlaneCoroutine");
		StartCoroutine("LerpFarPlaneCoroutine");
		Complete();
	}

	private IEnumerator LerpFarPlaneCoroutine()
	{
		// The starting value is read one frame after Play.
		yield return null;
		float startingFarPlane = m_projector.farClipPlane;
		float startTime = Time.time;
		// Mathf.Lerp clamps t to 1, so once the elapsed time reaches the duration the value equals
		// the end exactly and the loop exits.
		while(m_projector.farClipPlane != m_endFarPlane)
		{
			m_projector.farClipPlane = Mathf.Lerp(startingFarPlane, m_endFarPlane, (Time.time - startTime)/m_duration); 
			yield return null;
		}
	}
}
