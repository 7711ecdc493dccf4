/*
 * Runs a wiping mini-game in which each WipeSection's wiped signal bumps a counter. Once every
 * section is wiped, the outro plays the end voice line and then completes the game. Play hooks
 * idle hints, which play a hint line alongside the tutorial hand graphic and pause the idle timer
 * until the hint sequence ends. Each frame, Update copies the particle system's stopping state
 * onto both animators' Digging flags.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class StrandedDolphinGame1 : PlayAndComplete
{
	protected const string TOUCH = "Rubble/rubble_25_12";
	protected const string END_GAME = "Rubble/rubble_25_17";
	protected const string INACTIVE = "Ryder/ryder_25_11_alt";

	public SoundFXPlayer m_soundFx;
	public WipeSection[] m_wipeSections;
	public GameObject m_wipeParticles;
	public WipeTexture m_wipeTexture;
	public RaycastMoveParticleSystem m_moveParticleSystem;
	public Animator m_rubbleAnimator;
	public Animator m_rubbleShovelAnimator;

	protected Disposer _disposer;
	protected ActionChain _chain;
	protected Signal _endTutorialSignal = new Signal();
	protected InactiveSignaler _inactiveSignaler;
	protected SignalConnection _inactivitySignal;
	protected bool _inactivityRunning;
	protected bool _active;

	private int _wipedCount;
	
	public Signal EndTutorialSignal
	{
		get { return _endTutorialSignal; }
	}
	
	private void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(TOUCH, TOUCH, 1f);
		m_soundFx.LoadAudioClipLocalizable(END_GAME, END_GAME, 1f);
		m_soundFx.LoadAudioClipLocalizable(INACTIVE, INACTIVE, 1f);

		_disposer = gameObject.GetComponent<Disposer>();
		if (!_disposer) { _disposer = gameObject.AddComponent<Disposer>();}
		
		_chain = gameObject.GetComponent<ActionChain>();
		if (!_chain) { _chain = gameObject.AddComponent<ActionChain>();}
		
		foreach (WipeSection wipeSection in m_wipeSections)
		{
			_disposer.connect(wipeSection.WipedSignal, IncrementWipedCount);
		}

		m_wipeParticles.SetActive(true);
		m_wipeTexture.enabled = true;
		
		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
	}

	public override void Play()
	{
		_inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);

		_active = true;
	}

	private void Update()
	{
		m_rubbleShovelAnimator.SetBool("Digging", !m_moveParticleSystem.isParticleSystemStopping);
		m_rubbleAnimator.SetBool("Digging", !m_moveParticleSystem.isParticleSystemStopping);
	}

	protected void IncrementWipedCount()
	{
		// The pre-increment compares the new count. With 4 sections the outro fires on the fourth
		// wipe, and any further wiped signal pushes the count past the length without firing it
		// again.
		if (++_wipedCount == m_wipeSections.Length)
		{
			PlayOutro();
		}
	}

	protected void PlayOutro()
	{
		// Stops idle hints, and any hint sequence still running (its last step would turn them back
		// on), before the end sequence so no new hint line can overlap the closing voice line.
		_inactiveSignaler.Running = false;
		_chain.stopAll();

		GetComponent<StrandedDolphinTutorial1>().Stop(false);
		m_rubbleAnimator.SetTrigger("Happy");
		m_rubbleShovelAnimator.SetTrigger("Happy");
		m_wipeTexture.WipeComplete();
		
		
		_disposer.add(_chain.run(
			new Sequence(
				new Sequence(
					new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(END_GAME)),
					new CallFunction(EndGame)
					)
				)
			)
		);
	}
	
	public void EndGame()
	{
		Debug.Log("StrandedDolphinGame1::EndGame() ");
		// Play may never have run, so the connection and signaler are touched only when a
		// connection exists.
		if (_inactivitySignal != null)
		{
			_inactiveSignaler.Running = false;
			_inactivitySignal.dispose();
		}

		_chain.stopAll();
		
		enabled = false;
		Complete();
	}

	protected void HandleInactivity(bool firstTime)
	{
		// Idle detection stays off while the hint plays; the chain's last step turns it back on
		// and clears _inactivityRunning.
		_inactiveSignaler.Running = false;
		_inactivityRunning = true;
		
		_disposer.add(_chain.run(
			new Sequence(
				new Parallel(
					new PlaySound(m_soundFx.GetClip(INACTIVE)),
					new CallFunction(() => { GetComponent<StrandedDolphinTutorial1>().ShowHandGraphicSequence(); }))
				,
				new CallFunction(()=> 
					{
						_inactiveSignaler.Running = true;
						_inactivityRunning = false;
					})
			)
			)
			);
	}
}
