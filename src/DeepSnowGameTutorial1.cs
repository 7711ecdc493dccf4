/*
 * Plays a scripted hand demonstration with a voice line, and finishes early when the trigger on
 * m_firstCollider fires. Play runs the voice and the hand path side by side. The path is split
 * over three chain runs: Play ends by calling SecondMouseMove, that one ends by calling
 * ThirdMouseMove, and that one ends in Complete. PlayInactive and its two helpers replay the same
 * path with no voice and no Complete. Every run uses the ActionChain and Disposer that Awake adds,
 * so Awake must come before any Play call.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class DeepSnowGameTutorial1 : PlayAndComplete {

	//vo
	private const string TUT1_VO1 = "Ryder/ryder_32_1";
	
	//intro
	public GameObject m_firstCollider;

	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	
	protected Disposer _disposer;
	protected ActionChain _chain;
	
	private bool _tutComplete = false;

	// Use this for initialization
	private void Awake () 
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<ActionChain>();
		
		// The constant is also the key GetClip uses in Play, so both uses must stay the same
		// string.
		m_soundFx.LoadAudioClipLocalizable(TUT1_VO1, TUT1_VO1);
		
		_disposer.connect(m_firstCollider.GetComponent<ChainTrigger>().OnTriggerSignal, (collision) => {
			CompleteEarly(collision);
		});		
	}

	public override void Play ()
	{
		// The hand's MoveRect waypoints are: pressed at (0.45, 0.15), then (0.8, 0.15), then
		// (0.95, -0.15), released, hidden, and moved back to (0.5, 0.5) with a last argument of
		// 0.01, so the return is almost instant.
		_disposer.add(_chain.run(new Sequence(

			new Parallel(
				new Sequence(
					new Delay(0.125f),
					new PlaySound(m_soundFx.GetClip(TUT1_VO1))
				),
				new Sequence(
					new Delay(0.5f),
					new CallFunction(() => { m_tutorialHand.Show(false); }),
					new Delay(m_tutorialHand.fadeDuration),
				
					new CallFunction(m_tutorialHand.MouseDown),
					new Delay(0.15f),
					new MoveRect(m_tutorialHand.gameObject, 0.45f, 0.15f, 0.5f),
					new Delay(0.15f),
					new CallFunction(SecondMouseMove)
				)
			)
		)));
	}

	protected void SecondMouseMove()
	{
		_disposer.add(_chain.run(new Sequence(
				
			new MoveRect(m_tutorialHand.gameObject, 0.8f, 0.15f, 0.5f),
			new Delay(0.15f),

			new CallFunction(ThirdMouseMove)
		))); 
	}
	
	protected void ThirdMouseMove()
	{
		_disposer.add(_chain.run(new Sequence(
			
			new MoveRect(m_tutorialHand.gameObject, 0.95f, -0.15f, 0.5f),
			new Delay(0.5f),
			new CallFunction(m_tutorialHand.MouseUp),
			new Delay(1f),
			
			new Delay(m_tutorialHand.clickDuration),
			new CallFunction(m_tutorialHand.Hide),
			new Delay(m_tutorialHand.fadeDuration),
			
			new MoveRect(m_tutorialHand.gameObject, 0.5f, 0.5f, 0.01f),
			
			new CallFunction(Complete)
		))); 
	}

	/// <summary>
	/// MouseDown runs alongside Show here, so the hand is already pressed as it fades in.
	/// ThirdMouseMoveInactive stops after the reset and never calls Complete.
	/// </summary>
	public void PlayInactive()
	{
		_disposer.add(_chain.run(new Sequence(
			new Parallel(
				new CallFunction(m_tutorialHand.MouseDown),
				new Sequence(new CallFunction(() => { m_tutorialHand.Show(false); }),
				             new Delay(m_tutorialHand.fadeDuration),
				             new MoveRect(m_tutorialHand.gameObject, 0.45f, 0.15f, 0.5f),
				             new Delay(0.15f),
				             new CallFunction(SecondMouseMoveInactive)
				)
			)
			
		)));
	}
	
	protected void SecondMouseMoveInactive()
	{
		_disposer.add(_chain.run(new Sequence(
				
				new MoveRect(m_tutorialHand.gameObject, 0.8f, 0.15f, 0.5f),
				new Delay(0.15f),
				
				new CallFunction(ThirdMouseMoveInactive)
		))); 
	}
	
	protected void ThirdMouseMoveInactive()
	{
		_disposer.add(_chain.run(new Sequence(
			
				new MoveRect(m_tutorialHand.gameObject, 0.95f, -0.15f, 0.5f),
				new Delay(0.5f),
				new CallFunction(m_tutorialHand.MouseUp),
				new Delay(1f),
			

				new Delay(m_tutorialHand.clickDuration),
				new CallFunction(m_tutorialHand.Hide),
				new Delay(m_tutorialHand.fadeDuration),
				
				new MoveRect(m_tutorialHand.gameObject, 0.5f, 0.5f, 0.01f)
		)));
	}
		

	private void CompleteEarly(Collider collision)
	{
		// The flag lets the early exit run only once, however often the trigger fires. Voice,
		// chain and hand are all stopped before Complete. Every stage runs on the same _chain, so
		// this one stopAll call targets whichever stage is in progress.
		if (!_tutComplete)
		{
			_tutComplete = true;
			m_soundFx.StopMainSound();
			_chain.stopAll();
			m_tutorialHand.Hide(false);
			Complete();
		}
	}
}
