/*
 * Plays two voice clips 0.1 s apart and then calls Complete. A separate chain shows the tilt image
 * 2 s after Play, fades it in over 0.5 s, pulses it, holds it for 2 s and fades it out. Inactivity
 * prompts are off for the duration. The Complete override turns them back on and stops both
 * chains, so the tilt animation is stopped when the clips finish.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class SeaChickenGameTutorial2 : PlayAndComplete
{
    private const string INTRO2 = "Ryder/ryder_19_8";
    private const string INTRO3 = "Ryder/ryder_19_9";
    public SoundFXPlayer m_soundFx;
    public ImagePulse m_tilt;
    public InactiveSignaler m_inactivitySignaler;
    
    protected Disposer _disposer;
    protected ActionChain _chain;
    protected ActionChain _arrowChain;

    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();
        _arrowChain = gameObject.AddComponent<ActionChain>();

        // Both clips are loaded here so that Play can fetch them by key.
        m_soundFx.LoadAudioClipLocalizable(INTRO2, INTRO2, 1f);
        m_soundFx.LoadAudioClipLocalizable(INTRO3, INTRO3, 1f);
    }

    public override void Play ()
    {
        m_inactivitySignaler.Running = false;
        _disposer.add(_chain.run(new Sequence(
	        new PlaySound(m_soundFx.GetClip(INTRO2), 1f, false), 
            new Delay(.1f),
            new PlaySound(m_soundFx.GetClip(INTRO3), 1f, false), 
            new CallFunction(Complete)
        )));
        _disposer.add(_arrowChain.run(new Sequence(
            new Delay(2f),
            new CallFunction(() => {m_tilt.gameObject.SetActive(true);}),
            new CanvasGroupAlphaTo(m_tilt.gameObject, 1f, .5f),
            new CallFunction(m_tilt.Pulse),
            new Delay(2f),
            new CanvasGroupAlphaTo(m_tilt.gameObject, 0, .5f),
            new CallFunction(() => {m_tilt.gameObject.SetActive(false);})
        )));
    }

    protected override void Complete ()
    {
        m_inactivitySignaler.Running = true;
        _chain.stopAll();
        _arrowChain.stopAll();
        base.Complete ();
    }
}
