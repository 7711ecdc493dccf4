/*
 * Replays the AudioSource on this object each time it finishes, after a pause of m_delay seconds.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class DelayedAudioLoop : MonoBehaviour 
{	
	public float m_delay = 2.0f;
	
	AudioSource _audioSource;
	bool _wasPlaying = false;
	float _nextPlayTime = 0.0f;
	
	// Use this for initialization
	private void Awake()
	{
		_audioSource = GetComponent<AudioSource>();	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Schedules the next start on the frame playback ends. Because _nextPlayTime starts at 0,
		// an idle source plays on the first Update.
		if(!_audioSource.isPlaying && _wasPlaying)
		{
			_nextPlayTime = Time.time + m_delay;
		}
		else if(_nextPlayTime <= Time.time && !_wasPlaying)
		{
			_audioSource.Play();
		}
		
		_wasPlaying = _audioSource.isPlaying;
	}
}
