/*
 * Stops the referenced AudioSource and reports completion in the same call.
 */
using UnityEngine;

public class StopAudioSourceOnPlay : PlayAndComplete
{	
	public AudioSource m_target;

	public override void Play()
	{
		m_target.Stop();
		Complete();
	}
}
