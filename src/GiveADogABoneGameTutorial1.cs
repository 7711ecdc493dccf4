/*
 * Demonstrates a three-segment wipe with a voice line and finishes early when any wipe section
 * signals. It also pauses m_inactivitySignaler for as long as the demonstration runs. Play places
 * the hand on the wipe start, converts the three end objects to viewport coordinates and drags
 * through them. Both the natural end and CompleteEarly switch the signaler back on before
 * Complete.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class GiveADogABoneGameTutorial1 : PlayAndComplete {

	private const string WIPE = "Ryder/ryder_51_2";
	
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public WipeSection[] m_wipeSections;
	
	public GameObject m_wipeStart;
	public GameObject m_wipeEnd1;
	public GameObject m_wipeEnd2;
	public GameObject m_wipeEnd3;

	public InactiveSignaler m_inactivitySignaler;

	
	protected Disposer _disposer;
	protected ActionChain _chain;
	
	private bool _playing = false;

	// Use this for initialization
	private void Awake ()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<ActionChain>();

		m_soundFx.LoadAudioClipLocalizable(WIPE, WIPE);
		
		foreach (WipeSection wipeS in m_wipeSections)
		{
			_disposer.connect(wipeS.WipedSignal, CompleteEarly);
		}
	}

	public override void Play ()
	{
		// Inactivity signalling is paused before anything else in Play. The last step of the
		// sequence and CompleteEarly each set it running again, so both exits restore it.
		m_inactivitySignaler.Running = false;
		
		RectTransform rect = m_tutorialHand.GetComponent<RectTransform>();
	
		SpaceTransform.WorldToViewport(rect, m_wipeStart);
		Vector2 end1 = SpaceTransform.WorldToViewportCoord(m_wipeEnd1);
		Vector2 end2 = SpaceTransform.WorldToViewportCoord(m_wipeEnd2);
		Vector2 end3 = SpaceTransform.WorldToViewportCoord(m_wipeEnd3);
	
		_playing = true;
		_disposer.add(_chain.run(new Parallel(
		
			new PlaySound(m_soundFx.GetClip(WIPE)),

			new Sequence(

				new CallFunction(() => { m_tutorialHand.Show(false); }),
				new Delay(m_tutorialHand.fadeDuration),
			
				new CallFunction(m_tutorialHand.MouseDown),
				new Delay(m_tutorialHand.clickDuration),
			
				new MoveRect(m_tutorialHand.gameObject, end1.x, end1.y, 0.75f),
				new MoveRect(m_tutorialHand.gameObject, end2.x, end2.y, 0.75f),
				new MoveRect(m_tutorialHand.gameObject, end3.x, end3.y, 0.75f),
			
				new Delay(0.5f),
				new CallFunction(m_tutorialHand.MouseUp),
				new Delay(m_tutorialHand.clickDuration),
				new CallFunction(m_tutorialHand.Hide),
				new Delay(m_tutorialHand.fadeDuration),
				new CallFunction(() => { _playing = false; m_inactivitySignaler.Running = true; }),
				new CallFunction(Complete)
			)
		)));
	}

	private void CompleteEarly()
	{
		// The signaler is restored first, then the flag is cleared. This means a second wipe
		// signal finds _playing false and returns without calling Complete again.
		if (_playing)
		{
			m_inactivitySignaler.Running = true;
			_playing = false;
			_chain.stopAll();
			m_tutorialHand.Hide(false);
			Complete();
		}
	}
}
