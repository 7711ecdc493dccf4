/*
 * Plays every listed particle system each time this object is entered as a trigger or hit in a
 * collision.
 */
using UnityEngine;

public class PlayParticleSystemOnCollision : MonoBehaviour
{
	public ParticleSystem[] m_particlesToPlay;

	private void OnTriggerEnter(Collider other) {
		foreach(ParticleSystem p in m_particlesToPlay) {
			p.Play();
		}
	}
	
	private void OnCollisionEnter(Collision collision) {
		foreach(ParticleSystem p in m_particlesToPlay) {
			p.Play();
		}
	}
}
