/*
 * Shows an inactivity hint for flicking. The hand is placed over the flickable object, presses,
 * releases and slides up and to the right while a voice line plays, then fades and completes. A
 * flick during the hint goes through CompleteEarly, which stops the chain and completes at once.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class OhDeerGameInactiveTutorial2 : PlayAndComplete
{
	private const string FLICK = "Everest/everest_44_7";
		
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public Flickable m_flickable;
	
	protected Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;
	private bool _playing;

	void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
		
		// setup sounds and vo
		m_soundFx.LoadAudioClipLocalizable(FLICK, FLICK, 1.0f);
		
		// Setup connections
		_disposer.connect(m_flickable.FlickedSignal, CompleteEarly);
	}
	
	public override void Play()
	{
		_playing = true;
		// The anchors are read after WorldToViewport repositions the hand, so the slide starts
		// from the hand's new place. For example, anchorMin (0.4, 0.2) gives a MoveRect target of
		// (0.7, 0.6).
		RectTransform tr = m_tutorialHand.GetComponent<RectTransform>();
		
		// move the target to the treat
		SpaceTransform.WorldToViewport(tr, m_flickable.gameObject);
		
		_disposer.add(_chain.run(new Parallel(
					new PlaySound(m_soundFx.GetClip(FLICK), 1.0F),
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
						new CallFunction(()=>_playing=false),
						new CallFunction(Complete)
				)
				)));
	}
	
	/// <summary>
	/// A flick ends the hint only while it is running, so Complete fires once per play.
	/// </summary>
	private void CompleteEarly()
	{
		if (!_playing) return;
		_playing = false;
		_chain.stopAll();
		m_tutorialHand.Hide(false);
		Complete();
	}
}
