/*
 * Dolphin-rescue tutorial: after a 2.1 s pause an intro clip plays while a hand shows how to drag
 * along a path. ShowHandGraphicSequence builds three sub-sequences (press on the first path point,
 * drag through every active point, release and fade), then runs them as their own chain on the
 * shared ActionChain. Because they share that component, _chain.stopAll in Stop halts the hand as
 * well as the voice. Completion follows the same rule as the other tutorials: deferred to the
 * chain's end on a first play, immediate otherwise.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.ActionChain;

public class StrandedDolphinTutorial1 : PlayAndComplete 
{
	protected const string INTRO = "Ryder/ryder_25_11";

	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	/// <summary>
	/// Expects at least one entry; element 0 is the drag start even when that object is inactive.
	/// </summary>
	public GameObject[] m_pathLocationObjects;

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

	public override void Play()
	{
		Sequence chain = new Sequence(
			new Delay(2.1f),
			new Parallel(
				new PlaySound(m_soundFx.GetClip(INTRO)),
				new Sequence(
					new Delay(0.1f),
					new CallFunction(
						delegate() { 
							// Starts the hand after a 0.1 s offset from the voice, inside the
							// Parallel so both begin together.
							ShowHandGraphicSequence();
						} 
					)
				)
			),
			new CallFunction(delegate() {
				// Resumes the background once the intro clip and its offset branch are both done.
				_inactiveSignaler.Running = true;
			})
		);
		if(StrandedDolphinGameController.FirstTimePlayed) {
			// Only flag it as complete at the end if it normally plays
			chain.add( new CallFunction(Complete) );
		}
		
		_disposer.add(_chain.run(chain));

		// NOTE:
		// This must be below the chain running, since we check for it in the
		// eager chain one we are complete
		if(!StrandedDolphinGameController.FirstTimePlayed) {
			Complete();
		}
	}

	public void ShowHandGraphicSequence()
	{
		Debug.Log("StrandedDolphinTutorial1::ShowHandGraphicSequence() ");
		Sequence path1Chain = new Sequence(
			new CallFunction(delegate() {
				// The 0.01 s move places the hand at the start almost instantly before it is made
				// visible.
				m_tutorialHand.MoveTo( m_pathLocationObjects[0], 0.01f );
			}),
			new Delay(0.1f),
			new CallFunction(delegate() {
				m_tutorialHand.Show();
			}),
			new Delay( m_tutorialHand.fadeDuration + 0.3f),
			new CallFunction(m_tutorialHand.MouseDown),
			new Delay( m_tutorialHand.clickDuration)
		);

		Sequence path2Chain = new Sequence();
		// Inactive path objects are skipped, so the drag follows only the points currently shown;
		// each adds 0.1 s, e.g. four active points give 0.4 s.
		for(int i = 0; i < m_pathLocationObjects.Length; i++) {
			if(m_pathLocationObjects[i].activeSelf) {
				// Create a local variable to deal with the ActionChain delegate not closing around the loop var
				int idx = i;
				path2Chain.add(
					new CallFunction(delegate() {
						m_tutorialHand.MoveTo( m_pathLocationObjects[idx], 0.05f );
					})
				);
				path2Chain.add(
					new Delay(0.05f)
				);
			}
		}
		
		Sequence hideChain = new Sequence(
			new Delay(0.2f),
			new CallFunction(m_tutorialHand.MouseUp),
			new Delay(m_tutorialHand.clickDuration + 0.2f),
			new CallFunction(m_tutorialHand.Hide),
			new Delay(m_tutorialHand.fadeDuration)
		);
		_disposer.add(_chain.run(new Sequence(path1Chain,path2Chain,hideChain)));
	}


	public override void Stop( bool triggerComplete )
	{
		// A first play cannot be cut short here.
		if(StrandedDolphinGameController.FirstTimePlayed) {
			return;
		}

		// Hide(true) cancels any running fade or move tweens before fading out, so a half-done
		// drag does not keep moving.
		m_tutorialHand.Hide(true);
		_chain.stopAll();
		m_soundFx.StopAll();
		base.Stop(triggerComplete);
		_inactiveSignaler.Running = true;
	}
}
