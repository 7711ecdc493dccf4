/*
 * Second dolphin-rescue tutorial: two voice clips play in order, and during the second one a hand
 * demonstrates a press, a drag through the active path points and a release. The hand animation is
 * built by ShowHandGraphicSequence and started as a separate chain on the same ActionChain
 * component, so Stop's stopAll also reaches it. Completion is added to the end of the chain on a
 * first play and fired right after starting it otherwise. While the game counts as first played,
 * Stop is ignored.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.ActionChain;

public class StrandedDolphinTutorial2 : PlayAndComplete 
{
	protected const string TUT1 = "Ryder/ryder_25_18";
	protected const string TUT2 = "Ryder/ryder_25_19";

	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	/// <summary>
	/// Element 0 is always the start point of the drag; the remaining active entries give the path
	/// in array order.
	/// </summary>
	public GameObject[] m_pathLocationObjects;

	protected com.bravavel.util.Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;
	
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
		// The nested Sequence plays TUT1 fully before TUT2 and the hand begin together.
		Sequence chain = new Sequence(
			new Delay(0.3f),	
			new Sequence(
				new PlaySound(m_soundFx.GetClip(TUT1)),
				new Parallel(
					new PlaySound(m_soundFx.GetClip(TUT2)),
					new Sequence(
						new CallFunction(delegate() { 
							// Runs as its own chain, so its length can differ from the TUT2 clip.
							ShowHandGraphicSequence();
						}) 
					)
				)
			),
			new CallFunction(delegate() {
				// Background resumes only after TUT1, TUT2 and the hand branch have all finished.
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

	public override void Stop( bool triggerComplete )
	{
		// First plays cannot be stopped early.
		if(StrandedDolphinGameController.FirstTimePlayed) {
			return;
		}
		
		_chain.stopAll();
		m_soundFx.StopAll();
		base.Stop(triggerComplete);
		_inactiveSignaler.Running = true;
		// Hide(true) cancels the running hand tweens first, so the hand fades from wherever it was
		// stopped.
		m_tutorialHand.Hide(true);
	}

	public void ShowHandGraphicSequence()
	{
		Sequence path1Chain = new Sequence(
			new CallFunction(delegate() {
				// Near-instant move so the hand appears at the start rather than sliding in.
				m_tutorialHand.MoveTo( m_pathLocationObjects[0], 0.01f );
			}),
			new Delay(0.05f),
			new CallFunction(delegate() {
				m_tutorialHand.Show();
			}),
			new Delay( m_tutorialHand.fadeDuration),
			new CallFunction(m_tutorialHand.MouseDown),
			new Delay( m_tutorialHand.clickDuration)
		);

		Sequence path2Chain = new Sequence();
		for(int i = 0; i < m_pathLocationObjects.Length; i++) {
			// Each active point costs 0.15 s of move plus a 0.15 s delay, so the move finishes
			// before the next starts; three active points take 0.9 s.
			if(m_pathLocationObjects[i].activeSelf) {
				// Create a local variable to deal with the ActionChain delegate not closing around the loop var
				int idx = i;
				path2Chain.add(
					new CallFunction(delegate() {
						m_tutorialHand.MoveTo( m_pathLocationObjects[idx], 0.15f );
					})
				);
				path2Chain.add(
					new Delay(0.15f)
				);
			}
		}
		
		// Short pause before releasing so the last move has settled.
		Sequence hideChain = new Sequence(
			new Delay(0.1f),
			new CallFunction(m_tutorialHand.MouseUp),
			new Delay(m_tutorialHand.clickDuration + 0.1f),
			new CallFunction(m_tutorialHand.Hide),
			new Delay(m_tutorialHand.fadeDuration)
		);
		_disposer.add(_chain.run(new Sequence(path1Chain,path2Chain,hideChain)));
	}
}
