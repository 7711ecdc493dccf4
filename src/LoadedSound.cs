/*
 * Pairs an AudioClip with a playback volume that defaults to 1, and logs a warning when built
 * without a clip.
 */
using UnityEngine;

public class LoadedSound
{
	public UnityEngine.AudioClip m_clip;
	public float m_volume;

	public LoadedSound(UnityEngine.AudioClip aClip, float aVolume = 1.0f)
	{
		m_clip = aClip;
		m_volume = aVolume;
		if(m_clip == null)
		{
			UnityEngine.Debug.Log("WARNING! LoadedSound was created with no AudioClip");
		}
	}
}
