/*
 * Squawk plays the squawk clip once through the sound player and fires the fly trigger on the
 * child animator found in Start.
 */
using UnityEngine;

public class ChickalettaController : MonoBehaviour {
	public SoundFXPlayer m_soundFXPlayer;
	public AudioClip m_squawkSFX;

	private Animator m_animator;
	// Use this for initialization
	void Start () {
		m_animator = GetComponentInChildren<Animator>();
	}
	
	public void Squawk() {
		m_soundFXPlayer.PlaySoundFXOneShot( m_squawkSFX, 0.7f );
		m_animator.SetTrigger( "fly" );
	}
}
