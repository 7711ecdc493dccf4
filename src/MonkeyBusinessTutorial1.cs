/*
 * Plays a tutorial that waits briefly, then plays a localized voice line while a hand graphic taps
 * one lane location and then a second, and finally turns the inactivity signaler back on. Awake
 * loads the clip and sets up the Disposer and ActionChain that Play and ShowHandGraphicSequence
 * run their chains on. How the tutorial finishes depends on
 * MonkeyBusinessGameController.FirstTimePlayed. When it is true, Complete is queued at the end of
 * the chain and Stop does nothing. When it is false, Complete is called at once and Stop cancels
 * the hand, the chains and the sounds.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class MonkeyBusinessTutorial1 : PlayAndComplete
{
	private const string INTRO = "Ryder/ryder_91_1";
	
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public GameObject[] m_laneLocationObjects;

	protected Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;
	
	protected InactiveSignaler _inactiveSignaler;
	
	void Awake()
	{
		// setup sounds
		m_soundFx.LoadAudioClipLocalizable(INTRO, INTRO, 1.0f);
		
		// An existing Disposer on the GameObject is reused; one is added only when none is found.
		_disposer = gameObject.GetComponent<Disposer>();
		if (_disposer == null)
		{
			_disposer = gameObject.AddComponent<Disposer>();
		}
		
		// Unlike the Disposer, a new ActionChain is always added rather than looked up first.
		_chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
		
		// Play and Stop use this without a null check, so an InactiveSignaler must be on the same
		// GameObject.
		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
	}
	
	public override void Play()
	{
		Debug.Log("TUTORIAL 1 START");
		// Paused while the intro plays; the last step of the sequence turns it back on.
		_inactiveSignaler.Running = false;
		Sequence sequence = new Sequence(
			new Delay(0.3F),
			new Parallel(
				new PlaySound(m_soundFx.GetClip(INTRO), 1.0F),
				new Sequence(
					new CallFunction(delegate {
						// The hand demo is started as its own chain on _chain rather than nested
						// in this Parallel.
						ShowHandGraphicSequence();
					})
				)
			),
			new CallFunction(delegate {
				_inactiveSignaler.Running = true;
			})
		);
		
		// When FirstTimePlayed, Complete fires only after the voice line and the signaler reset;
		// otherwise Complete is called directly below while the chain keeps playing.
		if(MonkeyBusinessGameController.FirstTimePlayed)
			sequence.add(new CallFunction(Complete));
		_disposer.add(_chain.run(sequence));
		
		if(!MonkeyBusinessGameController.FirstTimePlayed)
			Complete();
	}
	
	/// <summary>
	/// The hand jumps to lane 0 (0.01 move time), appears after 0.15 s, and taps after fadeDuration
	/// + 0.5 s. It then moves to lane 1 with 0.4, taps again after 0.8 s, and fades out. For
	/// example, with clickDuration 0.2 the pause after the first MouseUp is 0.5 s.
	/// m_laneLocationObjects needs at least two entries.
	/// </summary>
	public void ShowHandGraphicSequence()
	{
		_disposer.add(_chain.run(new Sequence(
			new Sequence(
				new Delay(0.1F),
				new CallFunction(delegate {
					m_tutorialHand.MoveTo(
						m_laneLocationObjects[0],
						0.01f);
				}),
				new Delay(0.15F),
				new CallFunction(delegate {
					m_tutorialHand.Show();
				}),
				new Delay(m_tutorialHand.fadeDuration + 0.5F),
				new CallFunction(m_tutorialHand.MouseDown),
				new Delay(m_tutorialHand.clickDuration),
				new CallFunction(m_tutorialHand.MouseUp),
				new Delay(m_tutorialHand.clickDuration + 0.3F),
				new CallFunction(
						delegate {
						m_tutorialHand.MoveTo(
						m_laneLocationObjects[1],
						0.4f);
						}
				),
				
				new Delay(0.8F),
				new CallFunction(m_tutorialHand.MouseDown),
				new Delay(m_tutorialHand.clickDuration),
				new CallFunction(m_tutorialHand.MouseUp),
				
				new Delay(m_tutorialHand.clickDuration + 0.5F),
				new CallFunction(m_tutorialHand.Hide),
				new Delay(m_tutorialHand.fadeDuration)
			)
		)));
	}
	
	public override void Stop(bool triggerComplete = false)
	{
		// Ignored on a first play, so the first tutorial run cannot be cut short through Stop.
		if(MonkeyBusinessGameController.FirstTimePlayed)
			return;
		
		m_tutorialHand.Hide(false);
		// Stops the chains run on _chain, which include the hand demo started by
		// ShowHandGraphicSequence.
		_chain.stopAll();
		m_soundFx.StopAll();
		base.Stop(triggerComplete);
		
		// Restored after base.Stop so the inactivity reminder works again once the tutorial is
		// cancelled.
		_inactiveSignaler.Running = true;
	}
}
