using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.bravavel.util;

public class SoundFXPlayer : MonoBehaviour
{
	public AudioSource m_audioSource;
	public AudioSource[] m_oneShotAudioSources;
	
	public Signal AudioQueueCompleteSignal = new Signal();
	public Signal AudioClipCompleteSignal = new Signal();	
	public Signal AudioQueueOverridenSignal = new Signal();
	
	private bool _wasPlaying;
	
	/// <summary>
	/// Volume is stored with the clip so a queued clip plays at the volume it was requested with.
	/// </summary>
	private struct AudioClipVolume
	{
		public AudioClip Clip;
		public float Volume;

    }
	private List<AudioClipVolume> _clipQueue;
	
	protected List<string> _clipsToLoad; //  ['a sound', 'music', 'another sound']
    protected Dictionary<string, LoadedSound> _clips; // [{key: 'a sound', value: LoadedSound('a/path/to/audio', 1111)}]
    protected bool _playingWhenPaused = false;
    protected bool _paused = false;


	
	
	public SoundFXPlayer()
	{
		_clips  = new Dictionary<string, LoadedSound>();
		_clipQueue = new List<AudioClipVolume>();
	}
	
	public void Start()
	{
		// Get Main Sound Audio Source and setup if not already setup
		m_audioSource = this.gameObject.GetComponent<AudioSource>();
		// Reuses an AudioSource already on this object, otherwise adds one.
		m_audioSource = (m_audioSource == null) ? this.gameObject.AddComponent<AudioSource>() : m_audioSource;	
		m_audioSource.ignoreListenerPause = true;	//Need this or main sound doesn't resume on unpause.
		
		// Create an OneShot audio source container
		m_oneShotAudioSources = new AudioSource[10];
		// The sources are all added to one child object, so they share its position.
		GameObject containerGameObj = new GameObject("OneShotSFXContainer");
		containerGameObj.transform.parent = this.gameObject.transform;
		containerGameObj.transform.localPosition = new Vector3(0,0,0);
		
		// Create AudioSources Components As Children To OneShotSFXContainer
		for(int i = 0; i < m_oneShotAudioSources.Length; i++)	
			m_oneShotAudioSources[i] = containerGameObj.AddComponent<AudioSource>();
		
	}

	public void LoadAudioClipLocalizable (string aClipName, string aClipPath, float nClipVolume = 1f)
    {
		LoadAudioClip (aClipName, aClipPath, nClipVolume);
	}
	
	public void LoadAudioClip (string aClipName, string aClipPath, float nClipVolume = 1f)
	{
        // The clip comes from LocalizationManager.LoadClip with the given path, and the volume is
        // kept in the LoadedSound.
        LoadedSound aLoadedSound = new LoadedSound(LANNEVAN.Localization.LocalizationManager.LoadClip(aClipPath), nClipVolume);

		if (aLoadedSound.m_clip == null)
        {
			UnityEngine.Debug.Log ("WARNING! AudioClip " + aClipName + " at  location " + aClipPath + " failed to load");
			return;
        }

		// The first clip loaded under a name wins; later loads under the same name are ignored
		// with a warning.
		if (_clips.ContainsKey (aClipName))
        {
			UnityEngine.Debug.LogWarning ("WARNING! AudioClip Name: " + aClipName + " has already been added to SoundFXPlayer. Not adding this sound at location: " + aClipPath);
        }
		else
        {
			_clips.Add (aClipName, aLoadedSound);
		}

	}
	
	/// <summary>
	/// Returns false only when the name was never loaded; true does not mean the clip played, since
	/// a non-queued request is dropped while the main source is busy.
	/// </summary>
	public bool PlaySoundFX(string sClipName, bool addToQueue = false, float volume = 1, bool overrideQueue = false)
	{
        if (!_clips.ContainsKey(sClipName))
        {
            Debug.LogWarning("Clip Name: " + sClipName + " was not found in SoundFXPlayer. Make sure it is loaded before trying to play it.");
            return false;
        }

		PlaySoundFX(_clips[sClipName].m_clip, addToQueue, volume, overrideQueue);
		
		return true;
	}
	
	public void PlayRandomFX(string[] aClips, bool addToQueue = false, float volume = 1, bool overrideQueue = false)
	{
		// Throws on an empty array or an unloaded name, because there is no ContainsKey check
		// here.
		PlaySoundFX(_clips[aClips[Random.Range(0,aClips.Length)]].m_clip, addToQueue, volume, overrideQueue);
	}
	
	private void PlaySoundFX(AudioClip audioClip, bool addToQueue, float volume = 1, bool overrideQueue = false)
	{	// When adding to queue, don't overwrite the volume because it needs to be
		// preserved in the next play clip function call.	
		if(m_audioSource.isPlaying == true)
		{
			// overrideQueue takes priority over addToQueue.
			if(addToQueue == true && overrideQueue == false)
			{
				AudioClipVolume clipVolume;

				clipVolume.Clip = audioClip;
				clipVolume.Volume = volume;

				_clipQueue.Add(clipVolume);
			}
			else if(overrideQueue)
			{
				// Emitted before the queue is cleared, so listeners see the override before the
				// next clip starts.
				AudioQueueOverridenSignal.emit();
				
				_clipQueue.Clear();
				m_audioSource.Stop();
			
				m_audioSource.clip = audioClip;
                m_audioSource.volume = volume;
				m_audioSource.Play();
			}
		}
		else
		{
			m_audioSource.clip = audioClip;
            m_audioSource.volume = volume;
			m_audioSource.Play();
			_wasPlaying = true;
		}	
	}
	
	/// <summary>
	/// Loops the sound FX on the first free one-shot audio source and returns it, otherwise returns null.
	/// </summary>
	/// <returns>returns Audio Source or null if none is free.</returns>
	/// <param name="aClip">Audio Clip.</param>
	/// <param name="nVolume">Volume.</param>
	public AudioSource PlaySoundFXLoop(AudioClip aClip, float nVolume = 1f)
	{
		for(int i = 0; i < m_oneShotAudioSources.Length; i++)	
			if(m_oneShotAudioSources[i].isPlaying == false)
			{
				// Searches from index 0, so the lowest free source is reused first.
				m_oneShotAudioSources[i].clip = aClip;	// just grab the first one	
				// A looping source stays isPlaying until the caller stops it, so it keeps its slot
				// until then.
				m_oneShotAudioSources[i].loop = true;
				m_oneShotAudioSources[i].volume = nVolume;
				m_oneShotAudioSources[i].Play();				
				return m_oneShotAudioSources[i];
			}
		
		return null;				 	
	}

	public AudioSource PlaySoundFXLoop(string aClipName, float nVolume = 1f)
    {
        // Throws KeyNotFoundException for an unloaded name, unlike the one-shot overload, which
        // returns null.
        return PlaySoundFXLoop (_clips [aClipName].m_clip, nVolume);
    }
	
	/// <summary>
	/// Plays the sound FX once on the first free one-shot audio source and returns it, otherwise returns null.
	/// </summary>
	/// <returns>returns Audio Source or null if none is free.</returns>
	/// <param name="aClip">Audio Clip.</param>
	/// <param name="nVolume">Volume.</param>
	public AudioSource PlaySoundFXOneShot(AudioClip aClip, float nVolume = 1f)
	{
		for(int i = 0; i < m_oneShotAudioSources.Length; i++)	
			if(m_oneShotAudioSources[i].isPlaying == false)
			{
				m_oneShotAudioSources[i].clip = aClip;	// just grab the first one	
				m_oneShotAudioSources[i].loop = false;
				m_oneShotAudioSources[i].volume = nVolume;
				m_oneShotAudioSources[i].Play();				
				return m_oneShotAudioSources[i];
			}
		
		return null;				 	
	}

    public AudioSource PlaySoundFXOneShot(string aClipName, float nVolume = 1f)
    {
        if (_clips.ContainsKey(aClipName))
        {
            return PlaySoundFXOneShot(_clips[aClipName].m_clip, nVolume);
        }
			
		return null;
    }
	
	public AudioSource PlayRandomFXOneShot(string[] aClips, float nVolume = 1f)
	{
		return PlaySoundFXOneShot(_clips[aClips[Random.Range(0,aClips.Length)]].m_clip, nVolume);
	}
	
	public AudioSource PlayRandomFXOneShot(AudioClip[] aClips, float nVolume = 1f)
	{
		return PlaySoundFXOneShot(aClips[Random.Range(0,aClips.Length)], nVolume);
	}
	
	public void StopMainSound()
	{
		m_audioSource.Stop();
	}

	public bool IsMainSoundPlaying()
    {
        return m_audioSource.isPlaying;
    }
	
	/// <summary>
	/// Stops the main source and every one-shot source but leaves the queue, so the next Update
	/// plays the next queued clip.
	/// </summary>
	public void StopAll ()
	{
		StopMainSound ();
		
		for(int i = 0; i < m_oneShotAudioSources.Length; i++)	
			m_oneShotAudioSources[i].Stop();
		
	}

	public void Update()
	{	// Queue check
		
		// _wasPlaying makes sure a clip was started here, and _paused keeps a paused source from
		// counting as finished.
		if(m_audioSource.isPlaying == false && _paused == false && _wasPlaying)
		{	
			// The clip was playing and is done, call complete signal
			AudioClipCompleteSignal.emit();
			
			if(_clipQueue.Count > 0) 
			{	// Play next clip in the queue.
				// Clips play in the order they were queued.
				AudioClipVolume clipVolume = _clipQueue[0];
				_clipQueue.RemoveAt(0);
				m_audioSource.clip = clipVolume.Clip;
                m_audioSource.volume = clipVolume.Volume;
				m_audioSource.Play();
				_wasPlaying = true;
			}
			else
			{	// Emit signal if clip was playing and the clip is done

				_wasPlaying = false;
				AudioQueueCompleteSignal.emit();
			}

		}
	}

	/// <summary>
    /// Pause audio
    /// </summary>
    public void Pause()
    {
        // Remembers whether the main source was playing, so Resume restarts it only in that case.
        _playingWhenPaused = m_audioSource.isPlaying;
        m_audioSource.Pause();
        _paused = true;
    }
	
	/// <summary>
    /// Unpause / resume audio
    /// </summary>
    public void Resume()
    {
        if (_playingWhenPaused)
        {
            m_audioSource.Play();
        }
			
        _paused = false;		
    }
	
	public AudioClip GetClip (string assetPath)
	{
		AudioClip result;

		result = null;
		// Looks up by the name used when loading, not by file path.
		if (_clips.ContainsKey (assetPath)) {
			result =_clips [assetPath].m_clip;
		}
		
		return result;
	}

	public bool UnloadClip(string path)
    {
		LoadedSound storedSound;
		
		storedSound = null;
		
		if (_clips.TryGetValue (path, out storedSound)) {
			// The clip is unloaded before its entry is removed; any source still holding it loses
			// it.
			Resources.UnloadAsset (storedSound.m_clip);
			_clips.Remove (path);
		}
		
		// True only when the name was loaded.
		return (storedSound != null); 
	}
}
