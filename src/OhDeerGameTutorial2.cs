/*
 * Plays the flicking tutorial with the inactivity reminder paused. The hand is placed over the
 * flickable object, presses, releases and slides up and to the right while a voice line plays,
 * then hides. After that the reminder resumes and Complete runs. A flick during the demo goes
 * through CompleteEarly, which performs the same cleanup immediately.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class OhDeerGameTutorial2 : PlayAndComplete
{
	private const string INTRO2 = "Ryder/ryder_43_2";
	
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public Flickable m_flickable;
	public InactiveSignaler m_inactivitySignaler;
	
	protected Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;
	private bool _playing;
	
	void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
		
		// setup sounds and vo
		m_soundFx.LoadAudioClipLocalizable(INTRO2, INTRO2, 1.0f);
		
		// Setup connections
		_disposer.connect(m_flickable.FlickedSignal, CompleteEarly);
	}
	
	public override void Play()
	{
		// Paused for the demo; the final chain step or CompleteEarly turns it back on.
		m_inactivitySignaler.Running = false;
		_playing = true;
		
		RectTransform tr = m_tutorialHand.GetComponent<RectTransform>();
		
		// move the target to the treat
		SpaceTransform.WorldToViewport(tr, m_flickable.gameObject);
		
		// The outer Sequence holds just one Parallel, so it runs exactly as that Parallel would.
		_disposer.add(_chain.run(new Sequence(
					new Parallel(
						new PlaySound(m_soundFx.GetClip(INTRO2), 1.0F),
						new Sequence(
							new CallFunction(()=>{m_tutorialHand.Show();}),
							new Delay(m_tutorialHand.fadeDuration),
							new CallFunction(m_tutorialHand.MouseDown),
							new Delay(m_tutorialHand.clickDuration),
							new CallFunction(m_tutorialHand.MouseUp),
							new MoveRect(m_tutorialHand.gameObject, tr.anchorMin.x+0.3f, tr.anchorMin.y+0.4f, 0.35f),
							new Delay(m_tutorialHand.clickDuration),
							new CallFunction(m_tutorialHand.Hide),
							new Delay(m_tutorialHand.fadeDuration),
							new CallFunction(()=>{_playing=false; m_inactivitySignaler.Running = true;}),
				            new CallFunction(Complete)
				)
				)
			)
				));
	}
	
	/// <summary>
	/// Only acts while playing, so a flick after the hint ends neither resumes the reminder nor
	/// completes twice.
	/// </summary>
	private void CompleteEarly()
	{
		if (!_playing) return;
		_playing = false;
		m_inactivitySignaler.Running = true;
		_chain.stopAll();
		m_tutorialHand.Hide(false);
		Complete();
	}
}
