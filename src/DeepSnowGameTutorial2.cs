/*
 * Plays a voice pair and a hand drag that shows where to draw, fading in a guide line, and
 * finishes early when m_game2Branch reports a collision. Play runs the two voice lines and the
 * hand path side by side. The hand path ends by calling SecondMouseMove, which releases, hides and
 * resets the hand and then calls Complete. PlayInactive repeats the drag with no voice, no
 * guide-line fade and no Complete. All runs go through the ActionChain and Disposer made in Awake.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class DeepSnowGameTutorial2 : PlayAndComplete {
	
	//vo
	private const string TUT2_VO1 = "Ryder/ryder_34_1";
	private const string TUT2_VO2 = "Ryder/ryder_34_2";
	
	public GameObject m_game2Branch;
	
	public SpriteRenderer m_lineTutorial2;

	
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	
	protected Disposer _disposer;
	protected ActionChain _chain;
	
	private bool _tutComplete = false;
	private Vector3 _startHandPos = Vector3.zero;

	// Use this for initialization
	private void Awake ()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<ActionChain>();
		
		m_soundFx.LoadAudioClipLocalizable(TUT2_VO1, TUT2_VO1);
		m_soundFx.LoadAudioClipLocalizable(TUT2_VO2, TUT2_VO2);
		
		// Here completion comes from a collision signal rather than a trigger, which is why
		// CompleteEarly takes a Collision.
		_disposer.connect(m_game2Branch.GetComponent<OnCollisionEnterEmitSignal>().OnCollisionSignal, (collision) => {
			CompleteEarly(collision);
		});
	}
	
	/// <summary>
	/// The line stays white and only its alpha changes. The tween in Play drives this from 0 to 0.5
	/// over 0.5 seconds, so the line ends at half opacity.
	/// </summary>
	void SetArrowAlpha(float val)
	{
		m_lineTutorial2.color = new Color(1f, 1f, 1f, val);
	}

	public override void Play ()
	{
		
		// The second voice line is queued one second after the first PlaySound step. The hand
		// waits 1.5 seconds, fades the guide line in, shows and presses, then drags to (0.85, 0.9)
		// with a last MoveRect argument of 1.
		_disposer.add(_chain.run(new Sequence(
			new Parallel(
				new Sequence(
					new Delay(0.125f),
					new PlaySound(m_soundFx.GetClip(TUT2_VO1)),
					new Delay(1f),
					new PlaySound(m_soundFx.GetClip(TUT2_VO2))
				),
				new Sequence(
					new Delay(1.5f),
					new PlayLTween(LeanTween.value(m_lineTutorial2.gameObject, SetArrowAlpha, 0f,0.5f, 0.5f)),
				
					new CallFunction(() => { m_tutorialHand.Show(false); }),
					new Delay(0.125f),
					new CallFunction(m_tutorialHand.MouseDown),
					new Delay(m_tutorialHand.fadeDuration),
					new MoveRect(m_tutorialHand.gameObject, 0.85f, 0.9f, 1f),
					new CallFunction(SecondMouseMove)
				)
			)
		)));
	}

	protected void SecondMouseMove()
	{		
		_disposer.add(_chain.run(new Sequence(
				
			new Delay(0.5f),
			new CallFunction(m_tutorialHand.MouseUp),
			new Delay(1f),
				
			new Delay(m_tutorialHand.clickDuration),

			new Parallel(
				new CallFunction(m_tutorialHand.Hide)			
			),
			new Delay(m_tutorialHand.fadeDuration),
			new MoveRect(m_tutorialHand.gameObject, 0.5f, 0.5f, 0.01f),
				
			new CallFunction(Complete)
		))); 
	}
	
	public void PlayInactive()
	{
		_disposer.add(_chain.run(new Sequence(
			new Parallel(
				new CallFunction(m_tutorialHand.MouseDown),
				new Sequence(new CallFunction(() => { m_tutorialHand.Show(false); }),
				             new Delay(m_tutorialHand.fadeDuration),
				             new MoveRect(m_tutorialHand.gameObject, 0.85f, 0.9f, 1f),
				             new CallFunction(SecondMouseMoveInactive)
				)
			)			
		)));
	}
	
	protected void SecondMouseMoveInactive()
	{
		_disposer.add(_chain.run(new Sequence(
			
				new Delay(0.5f),
				new CallFunction(m_tutorialHand.MouseUp),
				new Delay(1f),
				new Delay(m_tutorialHand.clickDuration),
				new CallFunction(m_tutorialHand.Hide),
				new Delay(m_tutorialHand.fadeDuration),
				new MoveRect(m_tutorialHand.gameObject, 0.5f, 0.5f, 0.01f)
		)));
	}
	
	private void CompleteEarly(Collision collision)
	{
		// The flag stops repeated collisions from completing more than once. Sound, chain and hand
		// are halted before Complete.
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
