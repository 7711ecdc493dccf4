/*
 * Starts the referenced AudioSource and reports completion at once, without waiting for the sound.
 */
using UnityEngine;

public class PlayAudioSourceOnPlay : PlayAndComplete
{
	public AudioSource m_target;

	public override void Play()
	{
		m_target.Play();
		Complete();
	}
}
