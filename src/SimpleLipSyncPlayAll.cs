using UnityEngine;
using System.Collections;
using com.bravavel.util;

/// <summary>
/// Plays every clip in the lip-sync component's Sounds array back to back, then clears isTalking
/// after m_isTalkingDelay and emits CompletedSignal.
/// </summary>
[RequireComponent (typeof(simpleLipSync))]
[RequireComponent (typeof(AudioSource))]
public class SimpleLipSyncPlayAll : MonoBehaviour, IPlayAndComplete
{
	private bool _waitOne = false;
	private simpleLipSync _simpleLipSync;
	private AudioSource _audioSource;	
	private Signal _completedSignal = new Signal();		
	public int m_minimumFrequency = 100;
	public int m_maximumFrequency = 2000;
	public float m_isTalkingDelay = 1f;
	public bool m_playOnAwake = true;
	public bool m_setTalking = false;
	public Animator m_animator;
	private int _currentSoundIndex;
	public Signal CompletedSignal{get{return _completedSignal;}}
	
	void Awake()
	{
		_simpleLipSync = GetComponent<simpleLipSync>();
		_simpleLipSync.Setup(m_minimumFrequency,m_maximumFrequency,3);
		_audioSource = GetComponent<AudioSource>();
		this.enabled = m_playOnAwake;
	}
	
	void Start ()
	{
		_currentSoundIndex = -1;	// will be incremented in Update()
		
		// Skips the first Update so playback starts one frame after Start.
		_waitOne = true;
		
		// Fixes dubbing audio to look like its talking	
		if(m_setTalking && m_animator != null)
			m_animator.SetBool("Talking", true);
	}
	
	void Update ()
	{
		if(!_waitOne)
		{		
			// The pre-increment runs only once the source has stopped, so each finished clip
			// advances the index by one; with an empty Sounds array the index goes from -1 to 0
			// and the playlist ends at once.
			if (!_audioSource.isPlaying && ++_currentSoundIndex < _simpleLipSync.Sounds.Length)
			{
				_simpleLipSync.setSound(_currentSoundIndex);
				_simpleLipSync.isTalking = true;		
			}
			
			// At end of playlist
			if(_currentSoundIndex >= _simpleLipSync.Sounds.Length)
			{
				// Stopping first keeps a single pending delay, so CompletedSignal is emitted once
				// per finished playlist.
				StopCoroutine("DelayIsTalkingCoroutine");
				StartCoroutine("DelayIsTalkingCoroutine");
				
				
				// Fixes dubbing audio to look like its talking	
				if(m_setTalking && m_animator != null)
					m_animator.SetBool("Talking", false);
					
				// Disabling stops Update; Play re-enables it and rewinds the index, because Start
				// does not run again.
				this.enabled = false;	
			}
		}
		else
			_waitOne = false;
	}
	
	/// <summary>
	/// Has no effect while the component is already enabled.
	/// </summary>
	public void Play()
	{
		if(!this.enabled)
		{
			_currentSoundIndex = -1;
			this.enabled = true;	
		}
		
	}
	

	public IEnumerator DelayIsTalkingCoroutine()
	{
		yield return new WaitForSeconds(m_isTalkingDelay);	
		_simpleLipSync.isTalking = false;	
		CompletedSignal.emit();
	}
}
