/*
 * Shows an inactivity hint for tapping. The hand is placed over the first emitter that has not
 * finished its taps, a voice line plays, and the hand taps three times before completing. Awake
 * connects each tap tracker's tappedSignal to CompleteEarly and each emitter's TapsCompleteSignal
 * to TapsComplete, which records finished emitters so later hints skip them. The _playing flag
 * makes a real tap end the hint only while the hint is running.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;
using System.Linq;
using System.Collections.Generic;

public class OhDeerGameInactiveTutorial1 : PlayAndComplete
{
	private const string TAP = "Rubble/rubble_42_5";
		
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public RapidTapTracker[] m_tapTrackers;
	public List<SignalOnTapCount> m_completeEmitters;
	
	protected Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;
	
	/// <summary>
	/// Filled by TapsComplete and read by Play to choose which emitter the hand points at.
	/// </summary>
	private List<SignalOnTapCount> _completedEmitters = new List<SignalOnTapCount>();
	
	/// <summary>
	/// True from Play until the hint ends or is cut short; it keeps Complete from running twice.
	/// </summary>
	private bool _playing;
	
	void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
		
		// setup sounds
		m_soundFx.LoadAudioClipLocalizable(TAP, TAP, 1.0f);
		
		// Setup connections
		foreach(RapidTapTracker tracker in m_tapTrackers)
			_disposer.connect(tracker.tappedSignal, CompleteEarly);
		
		foreach(SignalOnTapCount emitter in m_completeEmitters)
			_disposer.connect(emitter.TapsCompleteSignal, TapsComplete);
	}
	
	public override void Play()
	{
		_playing = true;
		
		// Place the hand over an area that has not already completed its task
		SpaceTransform.WorldToViewport(m_tutorialHand.GetComponent<RectTransform>(),
				m_completeEmitters.First(e=>!_completedEmitters.Contains(e)).gameObject);
		
		_disposer.add(_chain.run(new Parallel(
					new PlaySound(m_soundFx.GetClip(TAP), 1.0F),
					new Sequence(
						new CallFunction(()=>{m_tutorialHand.Show();}),
						new Delay(m_tutorialHand.fadeDuration),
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
						new Delay(m_tutorialHand.fadeDuration),
						new CallFunction(()=>_playing=false),
						new CallFunction(Complete)
				)
				)));
	}
	
	/// <summary>
	/// Adds the emitter each time its signal fires; Contains in Play still matches it even if it is
	/// added twice.
	/// </summary>
	private void TapsComplete(SignalOnTapCount emitter)
	{
		_completedEmitters.Add(emitter);
	}
	
	private void CompleteEarly()
	{
		if (_playing)
		{
			// Cleared first, so further taps during this call and after it return without
			// completing again.
			_playing = false;
			_chain.stopAll();
			m_tutorialHand.Hide(false);
			Complete();
		}
	}
}
