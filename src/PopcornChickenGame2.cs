/*
 * Runs a drag-to-clear game in which wiping a popcorn pile reveals either a chick or a pig.
 * SetChickalettaVisible picks which animal shows and which Animator will be used. Play resets the
 * pile and connects the drag input signals. Drag progress moves the pile down. When the drag
 * completes, the matching animation and sounds play, the input connections are dropped, and after
 * a delay and a voice line EndGame calls Complete.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class PopcornChickenGame2 : PlayAndComplete
{	
	protected const string TOUCH = "Marshall/marshall_89_3";
	protected const string NOT_CHICK = "Marshall/marshall_87_5";
	protected const string IS_CHICK = "Marshall/marshall_89_6";
	protected const string INACTIVE = "Ryder/ryder_89_5_alt";
	public SoundFXPlayer m_soundFx;

	public DragDistPercentage m_dragDist;
	public Transform m_popcornPileTrans;
	public Animator m_marshallAnimator;
	public ParticleSystem m_popcornBurst;
	public GameObject m_chick;
	public GameObject m_pig;
	public SetTriggerRandom m_pileRandomTrigger;
	public AudioSource m_victorySource;
	public AudioSource m_pigSource;
	public AudioSource m_chickSource;
	public AudioSource m_popcornWipeSource;
	
	protected Disposer _disposer;
	protected ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;
	protected SignalConnection _inactivitySignal;
	protected bool _active;
	
	protected Animator _animalAnimator;
	protected SignalConnection _inputDownConnection;
	protected SignalConnection _inputUpConnection;
	protected SignalConnection _dragCompleteConnection;
	/// <summary>
	/// Saved in Awake so that each Play can put the pile back where it started.
	/// </summary>
	protected Vector3 _pileStartPos;
	
	protected Signal _endTutorialSignal = new Signal();
	public Signal EndTutorialSignal { get{ return _endTutorialSignal; } }
	protected bool _tutorialEnded;
	
	private void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(TOUCH, TOUCH, 1f);
		m_soundFx.LoadAudioClipLocalizable(NOT_CHICK, NOT_CHICK, 1f);
		m_soundFx.LoadAudioClipLocalizable(IS_CHICK, IS_CHICK, 1f);
		m_soundFx.LoadAudioClipLocalizable(INACTIVE, INACTIVE, 1f);
		
		_disposer = gameObject.GetComponent<Disposer>();
		if(!_disposer)
			_disposer = gameObject.AddComponent<Disposer>();
		
		_chain = gameObject.GetComponent<ActionChain>();
		if(!_chain)
			_chain = gameObject.AddComponent<ActionChain>();
		
		// Registered through the disposer, so it stays connected for the component's whole life,
		// not only while a round is running.
		_disposer.connect(m_dragDist.Changed, HandleDragChanged);
		
		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
		
		_pileStartPos = m_popcornPileTrans.position;
	}
	
	public override void Play()
	{
		_inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);
		_active = true;
		_tutorialEnded = false;

		// These connections are kept so that HandleDragComplete can drop them and later input is
		// ignored.
		_inputDownConnection = m_dragDist.InputDown.connect(HandleInputDown);
		_inputUpConnection = m_dragDist.InputUp.connect(HandleInputUp);
		_dragCompleteConnection = m_dragDist.Complete.connect(HandleDragComplete);

		m_dragDist.enabled = true;

		m_popcornPileTrans.position = _pileStartPos;
		m_dragDist.Reset();
	}
	
	protected void EndGame()
	{
		_inactiveSignaler.Running = false;
		_inactivitySignal.dispose();

		_chain.stopAll();
		
		Complete();
	}
	
	protected void HandleInactivity(bool firstTime)
	{
		_disposer.add(_chain.run( // We splice directly in
			new Sequence(					
				new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INACTIVE)),
				new CallFunction(()=>{
					_inactiveSignaler.Running = true;
				})
			)
		));
	}
	
	protected void HandleDragChanged(float perc)
	{
		Vector3 popcornPos = m_popcornPileTrans.localPosition;
		// y equals -2.6 times the drag fraction. For example, 0.5 gives -1.3 and a full drag gives
		// -2.6.
		popcornPos.y = 0.2f * -13 * perc;
		m_popcornPileTrans.localPosition = popcornPos;
	}

	protected void HandleInputDown()
	{
		// The first drag ends tutorial 2, which may still be playing when game 2 begins.
		if(!_tutorialEnded)
		{
			_tutorialEnded = true;
			_endTutorialSignal.emit();
		}
		// Play a touch cue when a player starts to drag, but doesn't play on consecutive drags
		if(!m_soundFx.m_audioSource.isPlaying) 
		{
			m_soundFx.PlaySoundFX(TOUCH, true );
		}
		m_popcornBurst.Play();
		m_popcornWipeSource.Play();
		// The pile's random idle trigger is paused while the player drags and resumes in
		// HandleInputUp.
		m_pileRandomTrigger.enabled = false;
	}
	
	protected void HandleInputUp()
	{
		m_popcornBurst.Stop();
		m_popcornWipeSource.Stop();
		m_pileRandomTrigger.enabled = true;
	}
	
	protected void HandleDragComplete()
	{
		_inactiveSignaler.Running = false;

		string fx = NOT_CHICK;
		// Whether the chick is active decides the outcome. _animalAnimator is only assigned by
		// SetChickalettaVisible, so that method must be called before a drag completes.
		if(m_chick.activeSelf)
		{
			m_marshallAnimator.SetTrigger("happy");
			m_victorySource.Play();
			_animalAnimator.SetTrigger("fly");
			fx = IS_CHICK;
			m_chickSource.Play();
		}
		else
		{
			_animalAnimator.SetTrigger("happy");
			m_pigSource.Play();
		}
		m_popcornBurst.Stop();
		m_popcornWipeSource.Stop();

		_inputDownConnection.dispose();
		_inputUpConnection.dispose();
		_dragCompleteConnection.dispose();

		// After a one-second pause the result voice line plays, then EndGame runs.
		_disposer.add(_chain.run(
			new Sequence(
				new Delay(1f),
				new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(fx)),
		  		new CallFunction(EndGame)
			)
		));
	}

	public void SetChickalettaVisible(bool show)
	{
		if(show)
		{
			m_chick.SetActive(true);
			m_pig.SetActive(false);
			_animalAnimator = m_chick.GetComponent<Animator>();
		}
		else
		{
			m_chick.SetActive(false);
			m_pig.SetActive(true);
			_animalAnimator = m_pig.GetComponent<Animator>();
		}
	}
}
