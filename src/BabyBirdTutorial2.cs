/*
 * Plays the first intro voice line and, one second in, a tutorial hand that follows the egg tap
 * collider and taps it three times. All of it runs on an ActionChain on this GameObject. Awake
 * preloads both clips and finds or adds the Disposer and ActionChain. Play keeps the
 * InactiveSignaler off until the intro step is done. On first play Complete waits for the end of
 * the sequence and Stop is ignored; otherwise Complete is called right after the sequence starts.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class BabyBirdTutorial2 : PlayAndComplete
{
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public GameObject m_eggTapCollider;

	protected Disposer _disposer;
	protected ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;

	/// <summary>
	/// Both entries are preloaded in Awake; Play plays only index 0.
	/// </summary>
	private string[] _introVO = {	"Ryder/ryder_73_1",
									"Ryder/ryder_73_2"
								};
	
	void Awake()
	{
		//load assets
		for(int i=0; i<_introVO.Length; i++) m_soundFx.LoadAudioClipLocalizable(_introVO[i], _introVO[i]);
		
		_disposer = gameObject.GetComponent<Disposer>();
		if(!_disposer)
			_disposer = gameObject.AddComponent<Disposer>();
		
		_chain = gameObject.GetComponent<ActionChain>();
		if(!_chain)
			_chain = gameObject.AddComponent<ActionChain>();
		
		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
	}
	
	override public void Play()
	{
		_inactiveSignaler.Running = false;
		Sequence introSequence = new Sequence(new IAction[]{
			new Delay(.3f),
			new Parallel(
				new PlaySound(m_soundFx.GetClip(_introVO[0]), 1f, false),
				new Sequence(
					new Delay(1f),
					new CallFunction(() => {	ShowHandGraphicSequence();	})
				)
			),
			new CallFunction(() => {	_inactiveSignaler.Running = true;	})
		});
		
		if(BabyBirdGameController.FirstTimePlayed)
			introSequence.add(new CallFunction(Complete));
		
		_disposer.add(_chain.run(introSequence));
		
		if(!BabyBirdGameController.FirstTimePlayed)
			Complete();
	}
	
	public void ShowHandGraphicSequence()
	{
		// Set before the sequence starts so the hand follows the collider for the whole demo; the
		// sequence's last step clears it, and so does Stop.
		m_tutorialHand.m_objectToTrackContinuously = m_eggTapCollider;
		
		// Durations are read when the sequence is built. Total time is 0.6 + 2f + 6c, with f the
		// fadeDuration and c the clickDuration. It is three press/release pairs, each press held
		// for c with a gap of c between pairs, and a final hold of c+0.5. With c = 0.2 and f = 0.3
		// this is 2.4 s.
		_disposer.add(_chain.run(new Sequence(new[]{
			new Sequence(
				new Delay(.1f),
				new CallFunction( () => m_tutorialHand.Show(false) ),
				new Delay(m_tutorialHand.fadeDuration),
				new CallFunction( m_tutorialHand.MouseDown ),
				new Delay(m_tutorialHand.clickDuration),
				new CallFunction( m_tutorialHand.MouseUp ),
				new Delay(m_tutorialHand.clickDuration),
				new CallFunction( m_tutorialHand.MouseDown ),
				new Delay(m_tutorialHand.clickDuration),
				new CallFunction( m_tutorialHand.MouseUp ),
				new Delay(m_tutorialHand.clickDuration),
				new CallFunction( m_tutorialHand.MouseDown ),
				new Delay(m_tutorialHand.clickDuration),
				new CallFunction( m_tutorialHand.MouseUp ),
				new Delay(m_tutorialHand.clickDuration + .5f),
				new CallFunction( m_tutorialHand.Hide ),
				new Delay(m_tutorialHand.fadeDuration),
				new CallFunction( () => m_tutorialHand.m_objectToTrackContinuously = null )
			)
		})));
	}
	
	override public void Stop(bool triggerComplete){
		
		//don't stop when a user plays through this first time
		if(BabyBirdGameController.FirstTimePlayed) return;
		
		m_tutorialHand.Hide(false);
		// Cleared here as well, because stopAll can skip the sequence's final clearing step.
		m_tutorialHand.m_objectToTrackContinuously = null;
		_chain.stopAll();
		m_soundFx.StopAll();
		base.Stop(triggerComplete);
		_inactiveSignaler.Running = true;
	}
	
	/*** ActionChain Methods ***/
	private void ShowHand(){m_tutorialHand.Show(false);}
	private void ClearTrackedObject(){m_tutorialHand.m_objectToTrackContinuously = null;}
}
