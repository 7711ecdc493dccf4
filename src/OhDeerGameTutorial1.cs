/*
 * Plays the tapping tutorial with the game's inactivity reminder paused. The hand is placed over a
 * randomly chosen tap tracker and taps three times while a voice line plays. After that the
 * reminder resumes and Complete is called. Any tracker's tappedSignal goes to CompleteEarly, which
 * does the same cleanup at once while the demo is running.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class OhDeerGameTutorial1 : PlayAndComplete
{
	private const string INTRO1 = "Ryder/ryder_41_8";

	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public RapidTapTracker[] m_tapTrackers;
	public InactiveSignaler m_inactivitySignaler;
	
	protected Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;
	
	private bool _playing;
	
	void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
		
		// setup sounds and vo
		m_soundFx.LoadAudioClipLocalizable(INTRO1, INTRO1, 1.0f);
		
		// Setup connections
		foreach(RapidTapTracker tracker in m_tapTrackers)
			_disposer.connect(tracker.tappedSignal, CompleteEarly);
	}

	
	public override void Play()
	{
		// Paused for the demo; it is resumed either at the end of the chain or in CompleteEarly.
		m_inactivitySignaler.Running = false;
		
		_playing = true;
		
		// Place the hand over a deer
		SpaceTransform.WorldToViewport(m_tutorialHand.GetComponent<RectTransform>(),
				m_tapTrackers[UnityEngine.Random.Range(0, m_tapTrackers.Length)].gameObject);
		
		_disposer.add(_chain.run(new Parallel(
					new PlaySound(m_soundFx.GetClip(INTRO1), 1.0F),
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
						new CallFunction(()=>{_playing=false; m_inactivitySignaler.Running = true;}),
						new CallFunction(Complete)
				)
				)));
	}
	
	private void CompleteEarly()
	{
		// A tap outside a running demo is ignored, so Complete and the signaler reset happen once
		// per play.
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
