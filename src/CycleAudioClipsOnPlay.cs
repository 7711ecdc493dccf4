/*
 * Each Play moves to the next clip, wrapping around. It restarts the AudioSource only if it was
 * already playing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class CycleAudioClipsOnPlay : PlayAndComplete
{
	public AudioClip[] m_audioClips;

	private int _currentIndex = 0;

	public override void Play()
	{
		// Incremented before use, so with three clips Play selects 1, 2, 0, 1 and so on; an empty
		// array makes the modulo divide by zero.
		_currentIndex++;
		_currentIndex %= m_audioClips.Length;
		AudioSource source = GetComponent<AudioSource>();
		bool wasPlaying = source.isPlaying;
		source.clip = m_audioClips[_currentIndex];
		if(wasPlaying)
			source.Play();
		Complete();
	}
}
