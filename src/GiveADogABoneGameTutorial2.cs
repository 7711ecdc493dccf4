/*
 * Demonstrates three quick taps on a target during a voice line and finishes early when the rapid
 * tap tracker signals. It also pauses m_inactivitySignaler for as long as the demonstration runs.
 * Play places the hand on the target, waits 1.5 seconds into the voice, then runs press and
 * release three times using the hand's separate fade-in and fade-out lengths. Both exits turn the
 * signaler back on before calling Complete.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class GiveADogABoneGameTutorial2 : PlayAndComplete {

	private const string INTRO2 = "Ryder/ryder_53_2";
	
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public RapidTapTracker m_rapidTapTracker;
	
	public GameObject m_tapTarget;
	
	public InactiveSignaler m_inactivitySignaler;

	
	protected Disposer _disposer;
	protected ActionChain _chain;
	
	private bool _playing = false;

	// Use this for initialization
	private void Awake ()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<ActionChain>();
		
		m_soundFx.LoadAudioClipLocalizable(INTRO2, INTRO2);
		
		_disposer.connect(m_rapidTapTracker.tappedSignal, CompleteEarly);
	}
	
	public override void Play ()
	{
		// Inactivity signalling stays off until either the closing CallFunction or CompleteEarly
		// turns it back on.
		m_inactivitySignaler.Running = false;
		
		_playing = true;
		RectTransform rect = m_tutorialHand.GetComponent<RectTransform>();
		
		SpaceTransform.WorldToViewport(rect, m_tapTarget);
		
		_disposer.add(_chain.run(new Sequence(
			
			new Parallel(
				new PlaySound(m_soundFx.GetClip(INTRO2)),
			
				new Sequence(
					new Delay(1.5f),
				
					new CallFunction(() => { m_tutorialHand.Show(false); }),
					new Delay(m_tutorialHand.m_fadeInDuration),
					
					new CallFunction(m_tutorialHand.MouseDown),
					new Delay(m_tutorialHand.clickDuration),
					new CallFunction(m_tutorialHand.MouseUp),
					new Delay(m_tutorialHand.clickDuration),
					
					new CallFunction(m_tutorialHand.MouseDown),
					new Delay(m_tutorialHand.clickDuration),
					new CallFunction(m_tutorialHand.MouseUp),
					new Delay(m_tutorialHand.clickDuration),
					
					new CallFunction(m_tutorialHand.MouseDown),
					new Delay(m_tutorialHand.clickDuration),
					new CallFunction(m_tutorialHand.MouseUp),
					
					new Delay(m_tutorialHand.clickDuration),
					new CallFunction(m_tutorialHand.Hide),
					new Delay(m_tutorialHand.m_fadeOutDuration),
					new CallFunction(() => { _playing = false; m_inactivitySignaler.Running = true; }),
					new CallFunction(Complete)
			
				)
			)
		)));
	}
	
	private void CompleteEarly()
	{
		// A tap only ends the demonstration while _playing is true. The signaler is re-enabled
		// before the chain and hand are stopped.
		if (_playing)
		{
			m_inactivitySignaler.Running = true;
			_playing = false;
			_chain.stopAll();
			m_tutorialHand.Hide(false);
			Complete();
		}
	}
}
