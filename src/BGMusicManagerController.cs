using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class BGMusicManagerController : MonoBehaviour {
	
	static BGMusicManagerController _instance = null;
	private AudioSource _audioSource = null;
	private AudioClip _nextTrack = null;

	public float m_fadeTime = 1.0f;
	public float m_volume = 1.0f;

	private bool _bFadeOut = false;
    private float _volumeFadePerc = 0.0f;
    

	public static BGMusicManagerController Instance {
		get{ return _instance; } 
	}
	
	void Awake() {
		if (_instance == null) {
			_instance = this;
			_bFadeOut = false;
			_audioSource = GetComponent<AudioSource>();
			// Example: a 1 second fade gives 2 volume units per second, so a full fade takes half
			// of m_fadeTime.
			_volumeFadePerc = 1.0f / m_fadeTime * 2.0f;
			PlayTrack(null);
			DontDestroyOnLoad (gameObject);
		} else {
			// A second copy, such as one in a newly loaded scene, gives its clip to the existing
			// player and removes itself, so only one music source exists.
			_instance.ChangeTrack(GetComponent<AudioSource>().clip);	// set incoming audio clip as the next one
			Destroy (gameObject);	// destroy this duplicate, the existing instance keeps playing
		}
	}
	
	void Update () {
		if (_bFadeOut) {
			// Once the volume is nearly silent, swaps to the queued track, which restarts at 0.1
			// and then fades up to m_volume.
			if( _audioSource.volume < 0.1f ) {
				_bFadeOut = false;
				PlayTrack (_nextTrack);
			}
			else {
				_audioSource.volume -= (_volumeFadePerc * Time.deltaTime);
			}
		} else {
            if (_audioSource.volume < m_volume)
                _audioSource.volume = Mathf.MoveTowards(_audioSource.volume, m_volume, _volumeFadePerc * Time.deltaTime);
        }

    }

	public void ChangeTrack (AudioClip clip) {
		AudioClip oldClip = _audioSource.clip;
		// The same clip keeps playing without interruption. Passing null only restarts a paused
		// clip.
		if( clip ) {	// attempting to change for a new clip
			if( oldClip && clip == oldClip ) {
				return ;	// new clip is the active one being played, no need to do anything else
			}
			_nextTrack = clip;
			_bFadeOut = true;	// fade out current clip
		}
		else {	// no new clip specified
			if( _audioSource.clip && !_audioSource.isPlaying ) {
				_audioSource.volume = 0.1f ;
				_audioSource.Play();
			}
		}
	}
	
	private void PlayTrack(AudioClip clip = null) {
		// Null keeps the current clip. With no clip at all there is nothing to play.
		if (clip == null && _audioSource.clip == null) {
			Debug.LogWarning("Attempting to play a track with clip available.");
			return;
		}
		
		_audioSource.volume = 0.1f;
		if( clip ) {
			_audioSource.clip = clip;
		}
		_audioSource.Play();
	}

	public void StopTrack() {
		if( _audioSource.isPlaying ) {
			_audioSource.Pause();
		}
	}

	/// <summary>
	/// Pauses rather than stops, so Resume continues from the same point.
	/// </summary>
	public static void Stop() {
		_instance.StopTrack();
	}

	public static void Pause() {
		_instance.StopTrack();
	}
	
	public static void Resume() {
		_instance.PlayTrack();
	}
}
