/*
 * Scripted two-part tutorial: a voice line plays, then a second line plays alongside a
 * hand-and-circle demo in which the hand shows, presses, traces a loop and fades out. Play builds
 * a single ActionChain sequence and runs it on the shared chain component, registering the handle
 * with the Disposer. When the game has been played before, Complete is called at once so the game
 * proceeds while the tutorial still plays, and Stop can then halt everything. On a first play,
 * Complete runs only at the end of the chain and Stop does nothing.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.ActionChain;

public class SpotTheCapnTutorial2 : PlayAndComplete 
{
	protected const string TUT1 = "Ryder/ryder_98_1";
	protected const string TUT2 = "Ryder/ryder_98_2";

	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	/// <summary>
	/// Faded in with the hand and left at m_endAlphaForCircle afterwards, so a value between 0 and
	/// 1 keeps it partly visible once the demo ends.
	/// </summary>
	public CanvasGroup m_circleImage;
	[Range(0f,1f)]
	public float m_endAlphaForCircle;

	protected com.bravavel.util.Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;
	
	/// <summary>
	/// Clips are loaded here so that Play can fetch them with GetClip; the component lookups reuse
	/// an existing Disposer or ActionChain on this object before adding new ones.
	/// </summary>
	void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(TUT1, TUT1);
		m_soundFx.LoadAudioClipLocalizable(TUT2, TUT2);
		
		// Setup disposer
		_disposer = gameObject.GetComponent<com.bravavel.util.Disposer>();
		if(!_disposer) {
			_disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
		}
		
		// Setup ActionChain
		_chain = gameObject.GetComponent<ActionChain>();
		if(!_chain) {
			_chain = gameObject.AddComponent<ActionChain>();
		}

		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
	}

	public override void Play()
	{
		// The hand object stays active until the last step of the chain, which turns it off again.
		m_circleImage.gameObject.SetActive(true);
		m_tutorialHand.gameObject.SetActive(true);

		Sequence chain = new Sequence(
			new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(TUT1)),
			new Parallel(
				new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(TUT2)),
				new Sequence(
					new MoveRect(m_tutorialHand.gameObject, 0.5f, 0.2f),
					new CallFunction(delegate { 
						// Circle alpha is tweened by hand because it is a CanvasGroup, and it
						// takes the hand's fade-in time so both appear together.
						m_tutorialHand.Show();
						LeanTween.value(m_circleImage.gameObject, 0f, 1f, m_tutorialHand.fadeDuration)
							.setOnUpdate(delegate(float val) {
								m_circleImage.alpha = val;
							}
						);
					}),
					new Delay(m_tutorialHand.fadeDuration + 0.1f),
					new CallFunction(m_tutorialHand.MouseDown),
					new Delay(m_tutorialHand.clickDuration + 0.25f),
					new MoveRect(m_tutorialHand.gameObject, 0.38f, 0.43f, 0.2f),
					new MoveRect(m_tutorialHand.gameObject, 0.44f, 0.76f, 0.2f),
					new MoveRect(m_tutorialHand.gameObject, 0.56f, 0.76f, 0.2f),
					new MoveRect(m_tutorialHand.gameObject, 0.62f, 0.43f, 0.2f),
					new MoveRect(m_tutorialHand.gameObject, 0.5f, 0.2f, 0.2f), //bring it back up to center for seamlessness with regular click icon guiding player
					new CallFunction(delegate { 
						m_tutorialHand.Hide();
						// Fades from full to the configured end alpha rather than to zero, so the
						// circle stays as a guide after the hand is gone.
						LeanTween.value(m_circleImage.gameObject, 1f, m_endAlphaForCircle, m_tutorialHand.fadeDuration)
							.setOnUpdate(delegate(float val) {
								m_circleImage.alpha = val;
							}
						);
					}),
					new Delay(m_tutorialHand.fadeDuration)
				)
			),
			new CallFunction(delegate() {
				// Handing control back: the background signaler is resumed only after both the
				// second clip and the hand demo have finished.
				_inactiveSignaler.Running = true;
				m_tutorialHand.gameObject.SetActive(false);
			})
		);
		if(SpotTheCapnGameController.FirstTimePlayed) {
			// Only flag it as complete at the end if it normally plays
			chain.add( new CallFunction(Complete) );
		}
		
		_disposer.add(_chain.run(chain));

		// NOTE:
		// This must be below the chain running, since we check for it in the
		// eager chain one we are complete
		if(!SpotTheCapnGameController.FirstTimePlayed) {
			Complete();
		}
	}

	public override void Stop( bool triggerComplete )
	{
		// On a first play the tutorial cannot be interrupted and always runs to its end.
		if(SpotTheCapnGameController.FirstTimePlayed) {
			return;
		}
		
		_chain.stopAll();
		m_soundFx.StopAll();
		base.Stop(triggerComplete);
		_inactiveSignaler.Running = true;
	}
}
