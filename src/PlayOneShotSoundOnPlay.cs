/*
 * Fires m_audioClip as a one-shot on m_audioSource, layered over anything it already plays, and
 * completes immediately.
 */
using UnityEngine;

public class PlayOneShotSoundOnPlay : PlayAndComplete
{
	public AudioClip m_audioClip;
	public AudioSource m_audioSource;
	
	public override void Play()
	{
		m_audioSource.PlayOneShot(m_audioClip);
		Complete();
	}
}
