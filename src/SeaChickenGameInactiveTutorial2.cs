/*
 * Plays a tilt instruction with two chains. One chain plays the voice clip and then calls
 * Complete. The other, 2 s after Play, fades the tilt image in over 0.5 s, pulses it, holds it for
 * 2 s and fades it out. The Complete override stops both chains, so when the voice ends the tilt
 * animation is cut short if it is still running.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class SeaChickenGameInactiveTutorial2 : PlayAndComplete
{
	private const string TILT = "Ryder/ryder_19_8";
    public SoundFXPlayer m_soundFx;
    public ImagePulse m_tilt;

    protected Disposer _disposer;
    protected ActionChain _chain;
    protected ActionChain _arrowChain;
    
    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();
        _arrowChain = gameObject.AddComponent<ActionChain>();

        m_soundFx.LoadAudioClipLocalizable(TILT, TILT, 1f);
    }
    
    public override void Play ()
    {
        _disposer.add(_chain.run(new Sequence(new PlaySound(m_soundFx.GetClip(TILT), 1f, false), new CallFunction(Complete))));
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
        _chain.stopAll();
        _arrowChain.stopAll();
        base.Complete ();
    }
}
