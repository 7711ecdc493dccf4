/*
 * Plays two narration clips in order, tells both arrows to pulse when the second clip starts, and
 * calls Complete after the Parallel. Stop cuts off the chain and the audio source before handing
 * off to the base class.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;


public class MapTutorialFirstTime : PlayAndComplete
{
    const string INTRO1 = "Ryder/ryder_7_1";
    const string INTRO2 = "Ryder/ryder_7_2";

    public SoundFXPlayer m_soundFx;

    public ImagePulse m_leftArrow;
    public ImagePulse m_rightArrow;

    public TutorialHand m_tutorialHand;

    protected Disposer _disposer;
    protected ActionChain _chain;


    private void Awake()
    {
        m_soundFx.LoadAudioClipLocalizable(INTRO1, INTRO1, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(INTRO2, INTRO2, 1.0f);
        // Reuses a Disposer or ActionChain already on this object and adds one only when none is
        // found.
        _disposer = gameObject.GetComponent<Disposer>();
        if (!_disposer)
        {
            _disposer = gameObject.AddComponent<Disposer>();
        }
        _chain = gameObject.GetComponent<ActionChain>();
        if (!_chain)
        {
            _chain = gameObject.AddComponent<ActionChain>();
        }
    }

    public override void Play()
    {
        _disposer.add(
            _chain.run(
                new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INTRO1), 1f),
                    new Parallel(
                        new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INTRO2), 1f),
                        new Sequence(
                            new CallFunction(m_leftArrow.Pulse),
                            new CallFunction(m_rightArrow.Pulse)
                        )
                    ),
                    new CallFunction(() => Complete())
                )
            )
        );
    }

    public override void Stop(bool triggerComplete)
    {
        // The chain is stopped first so that no queued step starts new audio after the source is
        // stopped.
        _chain.stopAll();
        m_soundFx.m_audioSource.Stop();
        base.Stop (triggerComplete);
    }
}
