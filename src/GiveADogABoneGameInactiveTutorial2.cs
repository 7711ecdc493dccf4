/*
 * Demonstrates three quick taps on a target with a voice line, and finishes early when the rapid
 * tap tracker signals a tap. Play puts the hand on the target and runs press and release three
 * times. It uses the hand's separate fade-in and fade-out lengths, then calls Complete. _playing
 * marks when an early tap may end the demonstration.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class GiveADogABoneGameInactiveTutorial2 : PlayAndComplete {

	private const string TAP = "Rubble/rubble_54_4";
	
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public RapidTapTracker m_rapidTapTracker;
	
	public GameObject m_tapTarget;
	
	protected Disposer _disposer;
	protected ActionChain _chain;
	
	private bool _playing = false;

	// Use this for initialization
	private void Awake () 
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<ActionChain>();
		
		m_soundFx.LoadAudioClipLocalizable(TAP, TAP);
		
		_disposer.connect(m_rapidTapTracker.tappedSignal, CompleteEarly);
	}
	
	public override void Play ()
	{
		_playing = true;
		RectTransform rect = m_tutorialHand.GetComponent<RectTransform>();
		
		// The hand is placed on the tap target once, before the sequence starts, and stays there
		// for all three press and release cycles.
		SpaceTransform.WorldToViewport(rect, m_tapTarget);
		
		_disposer.add(_chain.run(new Parallel(
			
			new PlaySound(m_soundFx.GetClip(TAP)),
			
			new Sequence(
				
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
				new CallFunction(() => { _playing = false; }),
				new CallFunction(Complete)

			)
		)));
	}
	
	private void CompleteEarly()
	{
		// A tap only ends the demonstration while it is running. Afterwards the flag is already
		// cleared, so the signal has no effect.
		if (_playing)
		{
			_playing = false;
			_chain.stopAll();
			m_tutorialHand.Hide(false);
			Complete();
		}
	}
}
