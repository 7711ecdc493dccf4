/*
 * Plays m_soundToPlay once at m_volume through the assigned SoundFXPlayer on every trigger entry
 * or collision.
 */
using UnityEngine;

public class PlaySoundOnCollision : MonoBehaviour {
	public AudioClip m_soundToPlay;
	public SoundFXPlayer m_soundFXPlayer;
	public float m_volume = 1f;

	private void OnTriggerEnter(Collider other) {
		m_soundFXPlayer.PlaySoundFXOneShot(m_soundToPlay, m_volume);
	}

	private void OnCollisionEnter(Collision collision) {
		m_soundFXPlayer.PlaySoundFXOneShot(m_soundToPlay, m_volume);
	}
}
