/*
 * Plays an intro voice line and, one second into it, a tutorial hand that drags from the ladder
 * start point to the ladder end point. Both run through an ActionChain on this GameObject. Awake
 * preloads the clip and finds or adds the Disposer and ActionChain, so Play must come after Awake.
 * Play turns the InactiveSignaler off until the intro step is done. When
 * BabyBirdGameController.FirstTimePlayed is set, Complete waits for the end of the sequence and
 * Stop does nothing; otherwise Complete is called right after the sequence is started.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class BabyBirdTutorial1 : PlayAndComplete
{
	private const string INTRO = "Ryder/ryder_71_1";
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public GameObject m_ladderStartPos;
	public GameObject m_ladderEndPos;

	protected Disposer _disposer;
	protected ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;

	void Awake()
	{
		//load assets
		m_soundFx.LoadAudioClipLocalizable(INTRO, INTRO);
		
		// Reuses a Disposer already on the object and adds one only when it is missing; the
		// ActionChain below is handled the same way.
		_disposer = gameObject.GetComponent<Disposer>();
		if(!_disposer)
			_disposer = gameObject.AddComponent<Disposer>();
		
		_chain = gameObject.GetComponent<ActionChain>();
		if(!_chain)
			_chain = gameObject.AddComponent<ActionChain>();
		
		// This one is never added if missing, yet Play and Stop dereference it, so the object must
		// already have an InactiveSignaler.
		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
	}
	
	override public void Play()
	{
		_inactiveSignaler.Running = false;
		
		// Timeline: wait 0.3 s, then start the intro clip and launch the hand demo 1 s later, then
		// set the signaler running again.
		Sequence introSequence = new Sequence(new IAction[]{
			new Delay(.3f),
			new Parallel(
				new PlaySound(m_soundFx.GetClip(INTRO), 1f, false),
				new Sequence(
					new Delay(1f),
					new CallFunction(() => {	ShowHandGraphicSequence();	})
				)
			),
			new CallFunction(() => {	_inactiveSignaler.Running = true;	})
		});
		
		// Only on first play is Complete appended to the sequence, so completion waits for the
		// whole intro.
		if(BabyBirdGameController.FirstTimePlayed)
			introSequence.add(new CallFunction(Complete));
		
		_disposer.add(_chain.run(introSequence));
		
		if(!BabyBirdGameController.FirstTimePlayed)
			Complete();
	}
	
	public void ShowHandGraphicSequence()
	{
		// The durations are read once, when the sequence is built. With fadeDuration f and
		// clickDuration c, the hand moves to the ladder start in 0.1 s, shows, waits f, presses,
		// waits c, glides to the ladder end over 0.6 s, and releases after 0.55 s, just before the
		// glide ends. It then holds c+0.5 s, hides and waits f.
		_disposer.add(_chain.run(new Sequence(new[]{
			new Sequence(
				new Delay(.1f),
				new CallFunction( () => m_tutorialHand.MoveTo(m_ladderStartPos, .1f, LeanTweenType.linear) ),
				new Delay(.1f),
				new CallFunction( () => m_tutorialHand.Show(false) ),
				new Delay(m_tutorialHand.fadeDuration),
				new CallFunction( m_tutorialHand.MouseDown ),
				new Delay(m_tutorialHand.clickDuration),
				new CallFunction( () => m_tutorialHand.MoveTo(m_ladderEndPos, .6f, LeanTweenType.linear) ),
				new Delay(.55f),
				new CallFunction( m_tutorialHand.MouseUp ),
				new Delay(m_tutorialHand.clickDuration + .5f),
				new CallFunction( m_tutorialHand.Hide ),
				new Delay(m_tutorialHand.fadeDuration)
			)
		})));
	}
	
	override public void Stop(bool triggerComplete){
		
		//don't stop when a user plays through this first time
		if(BabyBirdGameController.FirstTimePlayed) return;
		
		// Hides the hand and halts every chain action and sound, including the hand demo, which
		// runs on the same chain.
		m_tutorialHand.Hide(false);
		_chain.stopAll();
		m_soundFx.StopAll();
		base.Stop(triggerComplete);
		// Set here because stopAll can leave the sequence's own reset step unrun after Play turned
		// the signaler off.
		_inactiveSignaler.Running = true;
	}
	
	/*** ActionChain Methods ***/
	private void MoveHandToLadderStart(){m_tutorialHand.MoveTo(m_ladderStartPos, .1f, LeanTweenType.linear);}
	private void ShowHand(){m_tutorialHand.Show(false);}
	private void MoveHandToLadderEnd(){m_tutorialHand.MoveTo(m_ladderEndPos, .6f, LeanTweenType.linear);}
}
