/*
 * Demonstrates a wipe gesture while a voice line plays, and finishes early as soon as any of the
 * listed wipe sections reports it was wiped. Play puts the hand on the wipe start and drags it
 * through three end points, turned from world objects into viewport coordinates. When the drag
 * finishes on its own, the run calls Complete. _playing marks the span in which an early wipe
 * counts.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class GiveADogABoneGameInactiveTutorial1 : PlayAndComplete {

	private const string WIPE = "Rubble/rubble_52_5";
	
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public WipeSection[] m_wipeSections;
	
	public GameObject m_wipeStart;
	public GameObject m_wipeEnd1;
	public GameObject m_wipeEnd2;
	public GameObject m_wipeEnd3;
	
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
		RectTransform rect = m_tutorialHand.GetComponent<RectTransform>();
		
		// The hand is placed at the wipe start right away. The three ends are converted once, when
		// Play runs, and handed to MoveRect as x and y.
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
				new CallFunction(() => { _playing = false; }),
				new CallFunction(Complete)
			)
		)));
	}

	private void CompleteEarly()
	{
		// _playing limits early completion to the time the demonstration runs. The sequence clears
		// the flag before its own Complete, so a wipe after a natural finish does nothing.
		if (_playing)
		{
			_playing = false;
			_chain.stopAll();
			m_tutorialHand.Hide(false);
			Complete();
		}
	}
}
