/*
 * Stops the particle system and completes in the same call, so a chain continues immediately.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class StopParticleSystemOnPlay : PlayAndComplete 
{
    public ParticleSystem m_particleSystem;

    /// <summary>
    /// Stops the m_particleSystem
    /// </summary>
    public override void Play()
    {
        m_particleSystem.Stop();
        Complete();
    }
}
