/*
 * Plays its clips one after another on the attached AudioSource, starting the next each time the
 * source stops, then emits CompletedSignal and disables itself.
 */
using com.bravavel.util;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayAll : MonoBehaviour, IPlayAndComplete 
{
	private Signal _completedSignal = new Signal(null);
	public Signal CompletedSignal {
		get {
			return _completedSignal;
		}
	}
	
	public AudioClip[] m_audioClips;

	private AudioSource _audioSource;
	private int _nextAudioClip;
	
	// Use this for initialization
	void Awake() {
		_audioSource = GetComponent<AudioSource>();
		// Update drives playback, so being enabled means playing.
		enabled = m_playOnAwake;
	}
	
	// Update is called once per frame
	void Update () {
		if (!_audioSource.isPlaying) {
			if (_nextAudioClip < m_audioClips.Length) {
				_audioSource.clip = m_audioClips[_nextAudioClip];
				_audioSource.Play();
				++_nextAudioClip;
			} else {
				CompletedSignal.emit();
				enabled = false;
			}
		}
	}
	
	public bool m_playOnAwake = true;
	
	/// <summary>
	/// _nextAudioClip is never reset, so calling Play after completion emits CompletedSignal on the
	/// next Update without playing anything again.
	/// </summary>
	public void Play() {
		if (!enabled) {
			enabled = true;
		}
	}
}
