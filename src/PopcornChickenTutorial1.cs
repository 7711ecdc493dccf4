/*
 * Shows a press-and-drag hand demo over a voice clip, then sets the InactiveSignaler running. On
 * the first play Complete waits until the demo ends, and Stop does nothing. On later plays
 * Complete is called at once while the demo carries on, and Stop can cut the demo.
 */
using com.bravavel.ActionChain;
using UnityEngine;
using com.bravavel.util;

public class PopcornChickenTutorial1 : PlayAndComplete
{
    protected const string TUT1 = "Ryder/ryder_86_2";

    public SoundFXPlayer m_soundFx;
    public TutorialHand m_tutorialHand;
    public GameObject m_goggles;

    protected Disposer _disposer;
    protected ActionChain _chain;
    protected InactiveSignaler _inactiveSignaler;

    private void Awake()
    {
        m_soundFx.LoadAudioClipLocalizable(TUT1, TUT1);

        // Reuses a Disposer or ActionChain already on the object and adds one only when absent.
        // The InactiveSignaler is only looked up, so Play and Stop rely on it being there.
        _disposer = gameObject.GetComponent<Disposer>();
        if (!_disposer) {
            _disposer = gameObject.AddComponent<Disposer>();
        }

        _chain = gameObject.GetComponent<ActionChain>();
        if (!_chain) {
            _chain = gameObject.AddComponent<ActionChain>();
        }

        _inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();

        m_goggles.SetActive(true);
    }

    public override void Play()
    {
        m_tutorialHand.gameObject.SetActive(true);

        // The hand moves to 0.5, 0.5, fades in, presses, drags to 0.25, 0.75 over 0.5 s and
        // releases. The extra 0.1 s and 0.25 s keep each state on screen past the hand's own fade
        // and click times.
        var sequence = new Sequence(
            new Parallel(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(TUT1)),
                new Sequence(
                    new MoveRect(m_tutorialHand.gameObject, 0.5f, 0.5f),
                    new CallFunction(()=>m_tutorialHand.Show(false)),
                    new Delay(m_tutorialHand.fadeDuration + 0.1f),
                    new CallFunction(()=>m_tutorialHand.MouseDown()),
                    new Delay(m_tutorialHand.clickDuration + 0.25f),
                    new MoveRect(m_tutorialHand.gameObject, 0.25f, 0.75f, 0.5f),
                    new CallFunction(()=>m_tutorialHand.MouseUp()),
                    new Delay(m_tutorialHand.clickDuration + 0.25f),
                    new CallFunction(()=>m_tutorialHand.Hide()),
                    new Delay(m_tutorialHand.fadeDuration)
                )
            ),
            new CallFunction(()=> {
                _inactiveSignaler.Running = true;
                m_tutorialHand.gameObject.SetActive(false);
            })
        );

        // Only complete the tutorial if it is the first time playing
        if (PopcornChickenGameController.FirstTimePlayed) {
            sequence.add(new CallFunction(Complete));
        }

        _disposer.add(_chain.run(sequence));

        if (!PopcornChickenGameController.FirstTimePlayed) {
            Complete();
        }
    }

    /// <summary>
    /// On later plays it halts the chain and sound, runs the base Stop and sets the signaler
    /// running as the finished demo would.
    /// </summary>
    public override void Stop(bool triggerComplete)
    {
        if (PopcornChickenGameController.FirstTimePlayed) {
            return;
        }
        _chain.stopAll();
        m_soundFx.StopAll();
        base.Stop(triggerComplete);
        _inactiveSignaler.Running = true;
    }
}
