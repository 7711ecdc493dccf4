/*
 * Plays a four-line voice intro with a screech sound partway through the first line, fades in an
 * arrow, then shows a hand that presses on one target, drags to a second and releases. Awake loads
 * every clip in _introVO, using its path as the key, and gets or adds the Disposer and
 * ActionChain. Completion follows MonkeyBusinessGameController.FirstTimePlayed. On a first play,
 * Complete waits for the end of the chain and Stop is ignored. Otherwise Complete is called
 * immediately and Stop can cancel everything.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class MonkeyBusinessTutorial2 : PlayAndComplete
{
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public GameObject m_tutorialArrow;
	public GameObject[] m_tutorialHandPositionTargets;
	
	public AudioClip m_mandyScreechSFX;
	
	/// <summary>
	/// Play reads these by index 0 to 3, one per step, so the order here is the order they are
	/// spoken.
	/// </summary>
	private string[] _introVO = {"Chase/chase_92_8b", "Ryder/ryder_93_1", "Chase/chase_2_2", "Ryder/ryder_93_2"};
	
	protected Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;
	
	void Awake()
	{
		// setup sounds

		for (int i = 0; i < _introVO.Length; i ++) {	
			m_soundFx.LoadAudioClipLocalizable(_introVO[i], _introVO[i], 1.0f);
		}
		
		_disposer = gameObject.GetComponent<Disposer>();
		if (_disposer == null)
		{
			_disposer = gameObject.AddComponent<Disposer>();
		}
		
		// Here an ActionChain already on the GameObject is reused; a new one is added only if none
		// exists.
		_chain = gameObject.GetComponent<com.bravavel.ActionChain.ActionChain>();
		if (_chain == null)
		{
			_chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
		}
		
		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
	}
	
	public override void Play()
	{
		Debug.Log("TUTORIAL 1 START");
		_inactiveSignaler.Running = false;
		Sequence sequence = new Sequence(
			new Delay(0.1F),
			new Parallel(
				new PlaySound(m_soundFx.GetClip(_introVO[0]), 1.0F),
				new Sequence(
					new Delay(0.7F),
					new CallFunction(delegate {
						m_soundFx.PlaySoundFXOneShot(m_mandyScreechSFX, 0.2f);
					})
				)
			),
			new Delay(0.2F),
			new PlaySound(m_soundFx.GetClip(_introVO[1]), 1.0F),
			new Parallel(
				new PlaySound(m_soundFx.GetClip(_introVO[2]), 1.0F)
			),
			new CanvasGroupAlphaTo(m_tutorialArrow, 0.75f, 0.25f),
			new Parallel(
				new PlaySound(m_soundFx.GetClip(_introVO[3]), 1.0F),
				new Sequence(
					new Delay(0.2F),
					new CallFunction(delegate {
						ShowHandGraphicSequence();
					})
				)
			),
			new CallFunction(delegate {
				_inactiveSignaler.Running = true;
			})
		);
		
		// On a first play Complete is queued after the signaler is restored; otherwise it runs
		// directly below while the intro continues.
		if(MonkeyBusinessGameController.FirstTimePlayed)
			sequence.add(new CallFunction(Complete));
		_disposer.add(_chain.run(sequence));
		
		if(!MonkeyBusinessGameController.FirstTimePlayed)
			Complete();
	}
	
	/// <summary>
	/// Unlike a tap, MouseDown is held while the hand moves to the second target (1.1 move time).
	/// MouseUp comes 1.4 s later, so the motion reads as a drag. m_tutorialHandPositionTargets
	/// needs at least two entries.
	/// </summary>
	public void ShowHandGraphicSequence()
	{
		_disposer.add(_chain.run(new Sequence(
			new Sequence(
				new Delay(0.1F),
				new CallFunction(delegate {
					m_tutorialHand.MoveTo(
						m_tutorialHandPositionTargets[0],
						0.01f);
				}),
				new Delay(0.15F),
				new CallFunction(delegate {
					m_tutorialHand.Show();
				}),
				new Delay(m_tutorialHand.fadeDuration + 0.5F),
				new CallFunction(m_tutorialHand.MouseDown),
				new Delay(m_tutorialHand.clickDuration + 0.3F),
				new CallFunction(delegate {
					m_tutorialHand.MoveTo(
						m_tutorialHandPositionTargets[1],
						1.1f);
				}),
				
				new Delay(1.4F),
				new CallFunction(m_tutorialHand.MouseUp),
				
				new Delay(m_tutorialHand.clickDuration + 0.5F),
				new CallFunction(m_tutorialHand.Hide),
				new Delay(m_tutorialHand.fadeDuration)
			)
		)));
	}
	
	public override void Stop(bool triggerComplete = false)
	{	
		// A first play cannot be cancelled; otherwise the hand is hidden at once, the chains and
		// sounds are stopped, and the inactivity reminder resumes.
		if(MonkeyBusinessGameController.FirstTimePlayed)
			return;
		
		m_tutorialHand.Hide(false);
		_chain.stopAll();
		m_soundFx.StopAll();
		base.Stop(triggerComplete);
		
		_inactiveSignaler.Running = true;
	}
}
