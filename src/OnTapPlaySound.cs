/*
 * When its collider is clicked or tapped, plays the assigned clip through m_soundFx's one-shot
 * method.
 */
using UnityEngine;

public class OnTapPlaySound : MonoBehaviour
{
	public AudioClip m_sfxToPlayOnTap;
	public SoundFXPlayer m_soundFx;
	
	void OnMouseDown()
	{
		m_soundFx.PlaySoundFXOneShot(m_sfxToPlayOnTap, 1.0f);
	}
}
