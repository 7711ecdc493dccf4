/*
 * Plays the drag tutorial for the pig pen game. Two voice lines play back to back, and 3 s in the
 * hand appears, moves, presses, then hands off to SecondMouseMove. That method runs a new chain
 * that drags to a second point, releases, hides the hand, recentres it and completes. PlayInactive
 * repeats the drag without voice or the opening delay and ends with Hide instead of Complete.
 * CompleteEarly stops the chains and completes with no check for whether a demo is running.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class PigPenPickleGameTutorial1 : PlayAndComplete
{
	private const string INTRO1 = "Ryder/ryder_61_1";
	private const string TAP_DRAG = "Ryder/ryder_61_2";
	
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	
	protected Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;
	
	// drag layers for game 1
	private GameObject[] _game1DragLayers = new GameObject[3];
	
	void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
		
		// setup sounds
		m_soundFx.LoadAudioClipLocalizable(INTRO1, INTRO1, 1.0f);
		m_soundFx.LoadAudioClipLocalizable(TAP_DRAG, TAP_DRAG, 1.0f);
		
		// locate drag layers
		_game1DragLayers = gameObject.GetComponent <PigPenPickleGameController>().m_game1DragLayers;
	}
	
	public override void Play()
	{
		// The second half of the drag is a separate chain started by SecondMouseMove, so Complete
		// comes at the end of that chain, not this one.
		_disposer.add(_chain.run(new Sequence(new Parallel(new Sequence(
						new PlaySound(m_soundFx.GetClip(INTRO1), 1.0F),
						new PlaySound(m_soundFx.GetClip(TAP_DRAG), 1.0F)),
					new Sequence(
						new Delay(3.0F),
						new CallFunction(()=>{m_tutorialHand.Show();}),
						new Delay(m_tutorialHand.fadeDuration),
						new MoveRect(m_tutorialHand.gameObject, 0.8F, 0.35F, 0.75F),
						new Delay(0.5f),
						new CallFunction(m_tutorialHand.MouseDown),
						new Delay(m_tutorialHand.clickDuration),
						new CallFunction(SecondMouseMove)
					)))));
	}
	
	protected void SecondMouseMove()
	{
		_disposer.add(_chain.run(new Sequence(
					new MoveRect(m_tutorialHand.gameObject, 0.9F, 0.7F, 0.75F),
					new Delay(0.5f),
					new CallFunction(m_tutorialHand.MouseUp),
					new Delay(m_tutorialHand.clickDuration),
					new CallFunction(m_tutorialHand.Hide),
					new Delay(m_tutorialHand.fadeDuration),
					new MoveRect(m_tutorialHand.gameObject, 0.5F, 0.5F, 0.01f),
					new CallFunction(Complete)
				)));
	}
	
	/// <summary>
	/// Shows the hand without waiting for its fade before moving.
	/// </summary>
	public void PlayInactive()
	{
		_disposer.add(_chain.run(new Sequence(new Parallel(new Sequence(
					new CallFunction(()=>{m_tutorialHand.Show();}),
					new MoveRect(m_tutorialHand.gameObject, 0.8F, 0.35F, 0.75F),
					new Delay(0.5f),
					new CallFunction(m_tutorialHand.MouseDown),
					new Delay(m_tutorialHand.clickDuration),
					new CallFunction(SecondMouseMoveInactive))))));
	}
	
	protected void SecondMouseMoveInactive()
	{
		_disposer.add(_chain.run(new Sequence(
					new MoveRect(m_tutorialHand.gameObject, 0.9F, 0.7F, 0.75F),
					new Delay(0.5f),
					new CallFunction(m_tutorialHand.MouseUp),
					new Delay(m_tutorialHand.clickDuration),
					new CallFunction(m_tutorialHand.Hide),
					new Delay(m_tutorialHand.fadeDuration),
					new MoveRect(m_tutorialHand.gameObject, 0.5F, 0.5F, 0.01f),
					new CallFunction(m_tutorialHand.Hide)
				)));
	}
	
	/// <summary>
	/// Stops the chains on _chain, hides the hand at once and completes; with no _playing guard,
	/// every call runs Complete.
	/// </summary>
	public void CompleteEarly()
	{
		_chain.stopAll();
		m_tutorialHand.Hide(false);
		Complete();
	}
}
