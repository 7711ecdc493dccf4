/*
 * Starts the particle system and completes at once, without waiting for the particles to finish.
 */
using UnityEngine;

public class PlayParticleSystemOnPlay : PlayAndComplete
{
	public ParticleSystem m_target;
	
	public override void Play()
	{
		this.m_target.Play();
		this.Complete();
	}
}
