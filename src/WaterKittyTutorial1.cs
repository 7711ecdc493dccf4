/*
 * Runs the first tutorial step: after preloading two voice clips it plays them while a tutorial
 * hand shows a tap beside the pup on the top lane and then on the bottom lane, and at the end it
 * sets the InactiveSignaler running. The sequence runs on an ActionChain, and the Disposer keeps
 * the handle it returns.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class WaterKittyTutorial1 : PlayAndComplete
{
	const float HOR_DIST_FROM_PUP = 1.25f;
	const string INTRO1 = "Ryder/ryder_46_1";
	const string INTRO2 = "Ryder/ryder_46_2";
	
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public GameObject m_pup;
	
	protected Disposer _disposer;
	protected ActionChain _chain;
	
	protected InactiveSignaler _inactiveSignaler;
	
	protected WaterKittyGame1 _game1;
	
	void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(INTRO1, INTRO1, 1f);
		m_soundFx.LoadAudioClipLocalizable(INTRO2, INTRO2, 1f);
		
		// An existing Disposer or ActionChain is reused and one is added only if absent;
		// InactiveSignaler and WaterKittyGame1 are only looked up, so they must already be on the
		// object.
		_disposer = gameObject.GetComponent<Disposer>();
		if(!_disposer)
		{
			_disposer = gameObject.AddComponent<Disposer>();
		}
		
		_chain = gameObject.GetComponent<ActionChain>();
		if(!_chain)
		{
			_chain = gameObject.AddComponent<ActionChain>();
		}
		
		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
		
		_game1 = gameObject.GetComponent<WaterKittyGame1>();
	}
	
	public override void Play()
	{
		RectTransform rect = m_tutorialHand.gameObject.GetComponent<RectTransform>();
		Vector3 tutHandPos = m_pup.transform.position;
		
		// set up tutorial position for tap on TOP LANE
		tutHandPos.x += HOR_DIST_FROM_PUP;
		// The hand sits HOR_DIST_FROM_PUP (1.25) units to the right of the pup, at the top lane's
		// height, and is passed with its RectTransform to SpaceTransform.WorldToViewport.
		tutHandPos.y = _game1.m_topLaneY;
		SpaceTransform.WorldToViewport(rect, tutHandPos);
		
		// Delay lengths are read from the hand when the sequence is built, so later changes to
		// them don't affect a demo already running.
		Sequence seq = new Sequence(
			new Delay(1f),
			new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INTRO1), 1f, false),
			new Parallel(
				new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INTRO2), 1f, false),
				new Sequence(
					new CallFunction(()=>
					{
						m_tutorialHand.Show(false);
					}),
					new Delay(m_tutorialHand.fadeDuration),
					new CallFunction(m_tutorialHand.MouseDown),
					new Delay(m_tutorialHand.clickDuration),
					new CallFunction(m_tutorialHand.MouseUp),
					new Delay(m_tutorialHand.clickDuration + 0.5f),
					new CallFunction(()=>
					{
						// move tutorial hand to BOT LANE position	
						tutHandPos = m_pup.transform.position;
						// Uses the pup's position at the time this step runs, not at the time Play
						// was called.
						tutHandPos.x += HOR_DIST_FROM_PUP;
						tutHandPos.y = _game1.m_botLaneY;
						SpaceTransform.WorldToViewport(rect, tutHandPos);
					}),
					new CallFunction(m_tutorialHand.MouseDown),
					new Delay(m_tutorialHand.clickDuration),
					new CallFunction(m_tutorialHand.MouseUp),
					new Delay(m_tutorialHand.clickDuration),
					new CallFunction(m_tutorialHand.Hide),
					new Delay(m_tutorialHand.fadeDuration)
				)
			),
			new CallFunction(()=>
			{
				_inactiveSignaler.Running = true;
			})
		);
		
		if(WaterKittyGameController.FirstTimePlayed)
		{
			seq.add(new CallFunction(Complete));
		}
		
		_disposer.add(_chain.run(seq));
		// When FirstTimePlayed is false, Complete fires straight after the sequence starts, so
		// anything waiting moves on while the demo keeps playing; when it is true, Complete runs
		// at the end of the sequence.
		if(!WaterKittyGameController.FirstTimePlayed)
		{
			Complete();
		}
	}
	
	public override void Stop(bool triggerComplete)
	{
		// When FirstTimePlayed is true, Stop is ignored, so the tutorial runs to its end.
		if(WaterKittyGameController.FirstTimePlayed)
		{
			return;
		}
		
		_chain.stopAll();
		m_soundFx.StopAll();
		base.Stop(triggerComplete);
		_inactiveSignaler.Running = true;
	}
}
