/*
 * Replays a narrated sequence. Awake finds or adds a Disposer and an ActionChain on this object
 * and preloads four localizable clips, each keyed by its own path. Play runs one timed sequence
 * that shows the rewards button, plays the clips in order and fires the map and rewards highlights
 * alongside the last two. The animator's "Talking" flag is set for the sequence and cleared either
 * at its end or in Stop, which also halts every chain on the component before calling the base
 * Stop.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class IntroCutsceneRelaunch : PlayAndComplete 
{
	private const string INTRO1 = "Ryder/ryder_3_1";
	private const string INTRO2 = "Ryder/ryder_4_2";
	private const string MAP = "Ryder/ryder_3_2";
	private const string REWARDS = "Ryder/ryder_4_4";
	
	public SoundFXPlayer m_soundFx;

	public AudioSource m_ryderAudioSource;
	public GameObject m_rewardsBtn;
	public Animator m_ryderAnimator;
	public ParticleSystem m_mapParticleHighlight;
	public GameObject m_RewardSubScene;

	protected Disposer _disposer;
    protected ActionChain _chain;

	private void Awake()
	{
		_disposer = gameObject.GetComponent<Disposer>();
		if (!_disposer)
		{
			_disposer = gameObject.AddComponent<Disposer>();
		}
        _chain = gameObject.GetComponent<ActionChain>();
        if (!_chain)
        {
            _chain = gameObject.AddComponent<ActionChain>();
        }

		// These loads must happen before Play, which fetches the clips by the same keys through
		// GetClip while building the sequence.
		m_soundFx.LoadAudioClipLocalizable(INTRO1, INTRO1, 1.0f);
		m_soundFx.LoadAudioClipLocalizable(INTRO2, INTRO2, 1.0f);
		m_soundFx.LoadAudioClipLocalizable(MAP, MAP, 1.0f);
		m_soundFx.LoadAudioClipLocalizable(REWARDS, REWARDS, 1.0f);
	}

	public override void Play()
	{
		m_ryderAnimator.SetBool("Talking", true);
		
		// Complete is the final step, so it runs only after every earlier step; the running chain
		// is handed to _disposer.
		_disposer.add(
			_chain.run(
				new Sequence(
					new Delay(.1f),
					
					new CallFunction(() =>
					{
						m_rewardsBtn.SetActive(true);
					}),
					
					new PlaySound( m_ryderAudioSource, m_soundFx.GetClip(INTRO1) ),
					new PlaySound( m_ryderAudioSource, m_soundFx.GetClip(INTRO2) ),
					
					new Delay(1),
					
					new Parallel(	new PlaySound( m_ryderAudioSource, m_soundFx.GetClip(MAP) ),
									new CallFunction(HighlightMap) ),
					
					new Delay(1),
					
					new Parallel(	new PlaySound( m_ryderAudioSource, m_soundFx.GetClip(REWARDS) ),
									new CallFunction(HighlightRewards) ),
					
					new CallFunction( () => m_ryderAnimator.SetBool("Talking", false)),
					
					new CallFunction(Complete)
				)
			)
        );
	}
	
	public void HighlightMap()
	{
		m_mapParticleHighlight.Play();
	}
	
	public void HighlightRewards()
	{
		m_rewardsBtn.GetComponent<ImagePulse>().Pulse();
	}

	public override void Stop(bool triggerComplete)
	{
		// Stopping the chain skips the sequence's own flag reset and Complete step, so the flag is
		// cleared here and completion is left to base.Stop with triggerComplete.
		m_ryderAnimator.SetBool("Talking", false);
		_chain.stopAll();
		base.Stop(triggerComplete);
	}
}
