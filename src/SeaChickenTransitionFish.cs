/*
 * Play waits 2 s and activates this object. When its GenericAnimationComplete signals, it plays
 * the scatter sound and sets scatter on the SchoolOfFish child's animator.
 */
using UnityEngine;

public class SeaChickenTransitionFish : MonoBehaviour {
	public SoundFXPlayer m_soundFXPlayer;
	public AudioClip m_fishScatterSFX;

	public void Play() {
		LeanTween.delayedCall( 2, StartAnimation );
	}

	private void StartAnimation() {
		gameObject.SetActive( true );
		GetComponent<GenericAnimationComplete>().aniCompleteSignal.connect( ScatterFish );
	}

	private void ScatterFish() {
		m_soundFXPlayer.PlaySoundFXOneShot( m_fishScatterSFX );
		transform.FindChild( "SchoolOfFish" ).GetComponent<Animator>().SetBool( "scatter", true );
	}
}
