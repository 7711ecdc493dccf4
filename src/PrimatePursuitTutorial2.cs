/*
 * Runs an intro for a tutorial step. Play lowers the camera rig with a tween and, when that tween
 * ends, starts an endless vertical bob. At the same time an action chain plays two loaded audio
 * clips, shows a tilt graphic partway through the second clip, and then sets the inactivity
 * signaler running. Awake loads the clips and finds or adds the Disposer and ActionChain
 * components that each chain run is registered with. The static FirstTimePlayed flag decides
 * whether Complete is called at the end of the chain or straight away, and while it is set Stop
 * does nothing.
 */
using UnityEngine;

public class PrimatePursuitTutorial2 : PlayAndComplete
{
    public SoundFXPlayer m_soundFx;
	public ImagePulse m_tilt;
	public GameObject m_cameraRig;
	
	protected com.bravavel.util.Disposer _disposer;
	
	protected com.bravavel.ActionChain.ActionChain _chain;
	
	protected InactiveSignaler _inactiveSignaler;
	
	private string[] _introVO = {"Ryder/ryder_103_1", "Ryder/ryder_103_2"};
	
	private void Awake()
	{
		for (int i = 0; i < _introVO.Length; ++i)
        {
            m_soundFx.LoadAudioClipLocalizable(_introVO[i], _introVO[i], 1.0f);
        }
        _disposer = gameObject.GetComponent<com.bravavel.util.Disposer>();
        if (!_disposer)
        {
            _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
        }

        _chain = gameObject.GetComponent<com.bravavel.ActionChain.ActionChain>();
        if (!_chain)
            _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();

        // Unlike the other two components, the signaler is only looked up and never added, so Play
        // and Stop need an InactiveSignaler on this same GameObject.
        _inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
		
	}
	
	public override void Play()
    {
		Debug.Log("TUTORIAL 2 START");
		
		LeanTween.moveLocalY(m_cameraRig, 0, 2.5f).setEase(LeanTweenType.easeOutQuad)
			.setOnComplete(HelicopterLiftoffComplete);
		
		com.bravavel.ActionChain.Sequence seq = new com.bravavel.ActionChain.Sequence(
			new com.bravavel.ActionChain.Delay(0.3f),
            new com.bravavel.ActionChain.PlaySound(m_soundFx.GetClip(_introVO[0]), 1.0f, false),
			new com.bravavel.ActionChain.Parallel(
				new com.bravavel.ActionChain.PlaySound(m_soundFx.GetClip(_introVO[1]), 1.0f, false),
				new com.bravavel.ActionChain.Sequence(
					new com.bravavel.ActionChain.Delay(0.3f),
					new com.bravavel.ActionChain.CallFunction(()=>{
						ShowTiltGraphic();
					})
				)
			),
			new com.bravavel.ActionChain.CallFunction(()=>{
						_inactiveSignaler.Running = true;
					})
			);
		
		// The Complete step is appended before _chain.run, so it has to stay above that call.
		// Without the flag, the chain still runs in full but Complete is called just after it
		// starts.
		if(PrimatePursuitGameController.FirstTimePlayed) {
			seq.add(new com.bravavel.ActionChain.CallFunction(Complete));
		}
		_disposer.add(_chain.run(seq));
		
		if(!PrimatePursuitGameController.FirstTimePlayed) {
			Complete();
		}
    }
	
	public void ShowTiltGraphic()
	{
		_disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
			new com.bravavel.ActionChain.CallFunction(()=>{
				m_tilt.gameObject.SetActive(true);
			}),
			new com.bravavel.ActionChain.CanvasGroupAlphaTo(m_tilt.gameObject,1,0.3f),
			new com.bravavel.ActionChain.CallFunction(()=>{
				m_tilt.Pulse();
				m_tilt.GetComponent<RotateTilt>().Tilt(-40, 0.5f, 10);
			}),
			new com.bravavel.ActionChain.Delay(3),
			new com.bravavel.ActionChain.CanvasGroupAlphaTo(m_tilt.gameObject,0,0.5f),
			new com.bravavel.ActionChain.CallFunction(()=>{
				m_tilt.gameObject.SetActive(false);
			})
		)));
	}
	
	private void HelicopterLiftoffComplete()
	{
		// Starts from the y = 0 left by the first tween and ping-pongs to 0.4 over 1.5 s per leg.
		// setRepeat(-1) repeats it without end, and estimated time keeps it moving independently
		// of Time.timeScale.
		LeanTween.moveLocalY(m_cameraRig, 0.4f, 1.5f)
			.setEase(LeanTweenType.easeInOutQuad)
			.setLoopType(LeanTweenType.pingPong)
			.setRepeat(-1)
			.setUseEstimatedTime(true);
	}
	
	public override void Stop(bool triggerComplete)
	{
		// While FirstTimePlayed is set, Stop leaves the chain, sounds and camera bob running and
		// skips base.Stop entirely.
		if(PrimatePursuitGameController.FirstTimePlayed) {
			return;
		}

		_chain.stopAll();
		m_soundFx.StopAll();
		
		base.Stop(triggerComplete);
		
		_inactiveSignaler.Running = true;
	}
}
