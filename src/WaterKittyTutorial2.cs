/*
 * Runs the second tutorial step: it swaps the first game container for the second and waits for a
 * camera transition. Then it plays a voice clip while a tutorial hand taps repeatedly above
 * m_marshall, and at the end it sets the InactiveSignaler running. Completion and Stop follow the
 * same FirstTimePlayed rule as the first tutorial.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class WaterKittyTutorial2 : PlayAndComplete
{
	const string INTRO2 = "Ryder/ryder_47_2";
	
	public SoundFXPlayer m_soundFx;
	public GameObject m_game1Container;
	public GameObject m_game2Container;
	public TutorialHand m_tutorialHand;
	public GameObject m_marshall;
	public Camera m_camera;
	public CameraTransitionOut m_cameraTransition;
	
	protected Disposer _disposer;
	protected ActionChain _chain;
	
	protected InactiveSignaler _inactiveSignaler;
	
	void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(INTRO2, INTRO2, 1f);
		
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
	}

	public override void Play()
	{
		m_game1Container.SetActive(false);
		m_game2Container.SetActive(true);
		
		// once() drops the connection after the first transition completion, so later transitions
		// don't start the demo again.
		m_cameraTransition.CompletedSignal.connect(PlayContinueAfterTransition, false).once();
		m_cameraTransition.Play();
	}
	
	protected void PlayContinueAfterTransition()
	{
		Vector3 tutHandPos = m_marshall.transform.position;
		// The hand is placed 0.375 units above m_marshall and converted to the viewport with
		// m_camera.
		tutHandPos.y+=0.375f;
		
		SpaceTransform.WorldToViewport(m_tutorialHand.gameObject.GetComponent<RectTransform>(), tutHandPos, m_camera);
		
		// The hand makes five tap cycles, each two clickDurations long; with a clickDuration of
		// 0.2 the taps take 2 seconds.
		Sequence seq = new Sequence(
			new Parallel(
				new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INTRO2), 1f, false),
				new Sequence(
					new CallFunction(()=>
					{
						m_tutorialHand.Show(false);
					}),
					new Delay(m_tutorialHand.fadeDuration),
					new Repeat(
						new Sequence(
							new CallFunction(m_tutorialHand.MouseDown),
							new Delay(m_tutorialHand.clickDuration),
							new CallFunction(m_tutorialHand.MouseUp),
							new Delay(m_tutorialHand.clickDuration)
						),5),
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
		// When FirstTimePlayed is false, completion is signalled at once while the demo continues.
		if(!WaterKittyGameController.FirstTimePlayed)
		{
			Complete();
		}
	}
	
	public override void Stop(bool triggerComplete)
	{
		// When FirstTimePlayed is true, Stop is ignored so the demo finishes.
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
