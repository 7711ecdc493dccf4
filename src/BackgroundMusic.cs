/*
 * Plays a looping or one-shot clip on an assigned AudioSource. It keeps that source in line with
 * the global music volume and pause flag, which it watches through a Disposer on the same object.
 */
using UnityEngine;
using com.bravavel.util;

public class BackgroundMusic : MonoBehaviour {
    
	public AudioSource m_backgroundMusicSource;
    public bool m_ignoreGlobalVolume;

	private Disposer _disposer;
	
    protected void Start()
    {
	    // Keeps the music out of AudioListener pause, so only the isPaused watcher pauses it.
	    m_backgroundMusicSource.ignoreListenerPause = true;
        m_backgroundMusicSource.ignoreListenerVolume = m_ignoreGlobalVolume;
        
        _disposer = gameObject.GetComponent<Disposer>();
        // Reuses an existing Disposer or adds one, so the watchers attach to a single Disposer per
        // object.
        _disposer = _disposer == null ? gameObject.AddComponent<Disposer>() : _disposer;
        _disposer.add(GlobalSettings.backgroundMusicVolume.watch(SetVolume));
		_disposer.add(GlobalSettings.isPaused.watch(OnPauseChanged));
    }
	
    public void SetBackgroundMusicClip(AudioClip aAudioClip, bool bLoop = true)
    {
	    m_backgroundMusicSource.Stop();
	    m_backgroundMusicSource.loop = bLoop;
		m_backgroundMusicSource.clip = aAudioClip;
		m_backgroundMusicSource.Play();
    }

    void SetVolume(float nNewVal, float nOldVal)
    {
        m_backgroundMusicSource.volume = nNewVal;
    }

	void OnPauseChanged(bool bNewVal, bool bOldVal)
	{
		if(bNewVal)
		{
			Pause();
		}
		else
		{
			Resume();
		}
	}

	public void Pause()
	{
		m_backgroundMusicSource.Pause();
	}

	public void Resume()
	{
		m_backgroundMusicSource.Play();
	}

	public void OnDestroy()
	{
		_disposer = null;
	}
}
