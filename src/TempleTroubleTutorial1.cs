/*
 * Temple tutorial that pauses the background, plays an intro clip and shows a pulsing, tilting
 * graphic. Play freezes the signaler at once, then after 1 s starts the tilt graphic and, 0.5 s
 * later, the clip. ShowTiltGraphic runs its own fade-in, pulse-and-tilt, hold and fade-out chain
 * on the shared ActionChain. Nothing in this class's chain sets the signaler running again; only
 * Stop does.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.ActionChain;

public class TempleTroubleTutorial1 : PlayAndComplete 
{
	private const string INTRO = "Ryder/ryder_106_2";

	public SoundFXPlayer m_soundFx;
	public ImagePulse m_tilt;

	protected com.bravavel.util.Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;

	void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(INTRO, INTRO);
		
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
	
	/// <summary>
	/// Completion follows the other tutorials: appended to the chain on a first play, called right
	/// after starting it otherwise.
	/// </summary>
	public override void Play()
	{
		// We're going to start this class before the one that moves the menu
		// so we need to freeze the background while everything gets setup.
		// We'll flag it to run again at the appropriate time.
		_inactiveSignaler.Running = false;

		Sequence chain = new Sequence(
			new Delay(1.0f),
			new Parallel(
				new Sequence(
					new Delay(0.5f),
					new PlaySound(m_soundFx.GetClip(INTRO))
				),
				new CallFunction(delegate() {
					// The tilt starts at 1 s and the clip at 1.5 s, since only the sound branch
					// has the extra delay.
					ShowTiltGraphic(true);
				})
			)
		);
		if(TempleTroubleGameController.FirstTimePlayed) {
			chain.add(new CallFunction(Complete));
		}
		
		_disposer.add(_chain.run(chain));
		
		if(!TempleTroubleGameController.FirstTimePlayed) {
			Complete();
		}
	}
	
	public void ShowTiltGraphic(bool tiltRight)
	{
		// Activates the graphic before fading its CanvasGroup to 1 over 0.3 s, holds for 3 s while
		// it pulses and tilts, fades out over 0.5 s, then deactivates it.
		_disposer.add(_chain.run(
			new Sequence(
				new CallFunction(delegate() {
					m_tilt.gameObject.SetActive(true);
				}),
				new CanvasGroupAlphaTo(m_tilt.gameObject, 1f, 0.3f),
				new CallFunction(delegate() {
					m_tilt.Pulse();
					// tiltRight only picks the sign: true gives -20, false gives 20.
					m_tilt.GetComponent<RotateTilt>().Tilt(tiltRight ? -20f : 20f, 0.5f, 10);
				}),
				new Delay(3f),
				new CanvasGroupAlphaTo(m_tilt.gameObject, 0, .5f),
				new CallFunction(delegate() {
					m_tilt.gameObject.SetActive(false);
				})
			)
		));
	}

	public override void Stop( bool triggerComplete )
	{
		// Ignored on a first play.
		if(TempleTroubleGameController.FirstTimePlayed) {
			return;
		}
		
		_chain.stopAll();
		m_soundFx.StopAll();
		// Hides the tilt graphic directly, since stopping the chain skips the step that would have
		// deactivated it.
		m_tilt.gameObject.SetActive(false);
		base.Stop(triggerComplete);
		_inactiveSignaler.Running = true;
	}
}
