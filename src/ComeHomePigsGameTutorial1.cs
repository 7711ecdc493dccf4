/*
 * Plays a corn hint: a sound clip plays while a hand taps one randomly chosen piece of corn, then
 * Complete is called. Any corn's click signal ends the hint early through CompleteEarly. The
 * inactivity signaler's Running is turned off when Play starts and back on at either exit.
 * _playing keeps clicks outside a hint from doing anything.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class ComeHomePigsGameTutorial1 : PlayAndComplete
{
    private const string TAP = "Ryder/ryder_76_2";


    // === FIELDS ===========================================================

    public SoundFXPlayer    m_soundFx;
    public TutorialHand     m_tutorialHand;
    public OnMouseDownSignal[] m_corn;

    public InactiveSignaler m_inactivitySignaler;


    protected Disposer      _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
    private bool _playing;

    // === LIFECYCLE ========================================================

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
        m_soundFx.LoadAudioClipLocalizable(TAP, TAP);

        // Every corn feeds the same handler, and no sender is passed, so a click on any corn, not
        // just the one the hand shows, ends the hint.
        foreach (var c in m_corn)
        {
            _disposer.connect(c.ClickedSignal, CompleteEarly);
        }
    }

    // === PRIVATE METHODS ================================================
    public override void Play()
    {
        // Stays off until the chain's last step or CompleteEarly restores it.
        m_inactivitySignaler.Running = false;

        _playing = true;
        var hand = m_tutorialHand.GetComponent<RectTransform>();
        // Random.Range with int arguments excludes the upper bound, so the index is chosen from 0
        // to Length - 1.
        var corn = m_corn[Random.Range(0, m_corn.Length)];
        // Placed before the chain runs, so the hand appears on the chosen corn. m_corn needs at
        // least one entry, because with an empty array index 0 is out of range.
        SpaceTransform.WorldToViewport(hand, corn.gameObject);

        // With m_fadeInDuration 0.3, clickDuration 0.2 and m_fadeOutDuration 0.3, the hand part
        // lasts 0.3 + 0.4 + 0.3 = 1.0 before Running is restored and Complete runs.
        _disposer.add(_chain.run(
            new Parallel(
                new IAction[]
                {
                    new PlaySound(m_soundFx.GetClip(TAP)),
                    new Sequence(
                        new IAction[]
                        {
                            new CallFunction(() => m_tutorialHand.Show(false)),
                            new Delay(m_tutorialHand.m_fadeInDuration),
                            new CallFunction(m_tutorialHand.MouseDown),
                            new Delay(m_tutorialHand.clickDuration),
                            new CallFunction(m_tutorialHand.MouseUp),
                            new Delay(m_tutorialHand.clickDuration),
                            new CallFunction(m_tutorialHand.Hide),
                            new Delay(m_tutorialHand.m_fadeOutDuration),
                            new CallFunction(() => {
                                _playing = false;
                                m_inactivitySignaler.Running = true;
                            }),
                            new CallFunction(Complete)
                        })
                })));
    }

    private void CompleteEarly()
    {
        if (_playing)
        {
            // Restored here because stopAll skips the chain's own restore step.
            m_inactivitySignaler.Running = true;
            _playing = false;
            // Stops the chain so that Complete is not called again at its end.
            _chain.stopAll();
            m_tutorialHand.Hide(false);
            Complete();
        }
    }
}
