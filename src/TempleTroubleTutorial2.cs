/*
 * Temple floor tutorial: after a delay a hand fades in, moves to the first correct floor tile and
 * taps it while two voice clips play. Play reads that tile from the TempleTroubleGame2 component
 * on the same object, pauses the background for the length of the demo and resumes it at the end.
 * HighlightTile is a public shorter version of the same tap on any tile and is run on the same
 * ActionChain. First play defers Complete to the chain's end and makes Stop a no-op; later plays
 * complete immediately.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.ActionChain;

public class TempleTroubleTutorial2 : PlayAndComplete 
{
	private string[] _introVO = { 
		"Ryder/ryder_107_1", 
		"Ryder/ryder_107_2",
	};

	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;

	protected com.bravavel.util.Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;
	private GameObject m_firstCorrectTile;

	void Awake()
	{
		for(int i=0;i<_introVO.Length;i++) 
			m_soundFx.LoadAudioClipLocalizable(_introVO[i], _introVO[i]);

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
		// Read at Play time, so TempleTroubleGame2 must be on this object and its tile set before
		// the tutorial starts.
		m_firstCorrectTile = gameObject.GetComponent<TempleTroubleGame2>().firstCorrectFloorTile;
		Sequence chain = new Sequence(
			new Delay(1.5f),	
			new CallFunction(delegate() {
				// The background keeps running during the 1.5 s lead-in and is frozen only when
				// the voice begins.
				_inactiveSignaler.Running = false;
			}),

			new PlaySound(m_soundFx.GetClip(_introVO[0])),
			new Parallel(
				new PlaySound(m_soundFx.GetClip(_introVO[1])),
				new Sequence(
					new Delay(0.7f),
					new CallFunction(m_tutorialHand.Show),
					new Delay(m_tutorialHand.fadeDuration),
					new CallFunction(delegate() {
						// Moves from wherever the hand last was, taking 0.5 s, with a 0.7 s wait
						// so the press comes after arrival.
						m_tutorialHand.MoveTo( m_firstCorrectTile, 0.5f );
					}),
					new Delay(0.7f),
					new CallFunction(m_tutorialHand.MouseDown),
					new Delay(m_tutorialHand.clickDuration),
					new CallFunction(m_tutorialHand.MouseUp),
					new Delay(m_tutorialHand.clickDuration + 0.5f),
					new CallFunction(m_tutorialHand.Hide),
					new Delay(m_tutorialHand.fadeDuration)
				)
			),
			new CallFunction(delegate() {
				// Resumes the background only once both the second clip and the hand branch are
				// done.
				_inactiveSignaler.Running = true;
			})
		);
		if(TempleTroubleGameController.FirstTimePlayed) {
			// Only flag it as complete at the end if it normally plays
			chain.add( new CallFunction(Complete) );
		}
		
		_disposer.add(_chain.run(chain));

		// NOTE:
		// This must be below the chain running, since we check for it in the
		// eager chain one we are complete
		if(!TempleTroubleGameController.FirstTimePlayed) {
			Complete();
		}
	}
	
	public void HighlightTile(GameObject tile)
	{
		Debug.Log("TempleTroubleTutorial2::HighlightTile() ");
		Sequence chain = new Sequence(
			new CallFunction(delegate() {
				// The 0.05 s move places the hand on the tile almost at once before it fades in.
				m_tutorialHand.MoveTo( tile, 0.05f );
			}),
			new CallFunction(m_tutorialHand.Show),
			new Delay(m_tutorialHand.fadeDuration),
			new CallFunction(m_tutorialHand.MouseDown),
			new Delay( m_tutorialHand.clickDuration),
			new CallFunction(m_tutorialHand.MouseUp),
			new Delay(m_tutorialHand.clickDuration + 0.5f),
			new CallFunction(m_tutorialHand.Hide)
		);
		_disposer.add(_chain.run(chain));
	}

	public override void Stop( bool triggerComplete = false )
	{
		if(TempleTroubleGameController.FirstTimePlayed) {
			return;
		}
		
		_chain.stopAll();
		m_soundFx.StopAll();
		// Hide(false) fades the hand without cancelling tweens already in progress.
		m_tutorialHand.Hide(false);
		base.Stop(triggerComplete);
		_inactiveSignaler.Running = true;
	}
}
