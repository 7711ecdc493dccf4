/*
 * Shows the tutorial hand rubbing back and forth over a voice clip while a wipe image fades in and
 * out with it, then sets the InactiveSignaler running. On the first play Complete waits for the
 * demo and Stop does nothing. Later plays call Complete immediately and can be stopped.
 */
using com.bravavel.ActionChain;
using UnityEngine;
using com.bravavel.util;

public class PopcornChickenTutorial2 : PlayAndComplete
{
    protected const string TUT1 = "Ryder/ryder_88_1";

    public SoundFXPlayer m_soundFx;
    public TutorialHand m_tutorialHand;
    public CanvasGroup m_wipeImage;

    protected Disposer _disposer;
    protected ActionChain _chain;
    protected InactiveSignaler _inactiveSignaler;

    private void Awake()
    {
        m_soundFx.LoadAudioClipLocalizable(TUT1, TUT1);

        // A Disposer or ActionChain already on the object is reused; one is added only if absent.
        // The InactiveSignaler must already be attached.
        _disposer = gameObject.GetComponent<Disposer>();
        if (!_disposer) {
            _disposer = gameObject.AddComponent<Disposer>();
        }

        _chain = gameObject.GetComponent<ActionChain>();
        if (!_chain) {
            _chain = gameObject.AddComponent<ActionChain>();
        }

        _inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
    }

    public override void Play()
    {
        // Switched on here and off in the final step, so the wipe is visible only while the demo
        // runs.
        m_wipeImage.gameObject.SetActive(true);

        m_tutorialHand.gameObject.SetActive(true);

        // After the press, the hand goes 0.33 → 0.5 → 0.33 → 0.5 in three 0.25 s moves, a 0.75 s
        // rub, before hand and wipe fade out.
        var sequence = new Sequence(
            new Parallel(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(TUT1)),
                new Sequence(
                    new MoveRect(m_tutorialHand.gameObject, 0.33f, 0.45f),
                    new CallFunction(()=> {
                        m_tutorialHand.Show(false);
                        // This tween runs beside the chain, lasts the same fadeDuration as the
                        // hand's fade, and writes each value from 0 to 1 straight into the group's
                        // alpha.
                        LeanTween.value(m_wipeImage.gameObject, 0f, 1f, m_tutorialHand.fadeDuration).setOnUpdate(
                            (float val) => {
                                m_wipeImage.alpha = val;
                            }
                        );
                    }),
                    new Delay(m_tutorialHand.fadeDuration + 0.1f),
                    new CallFunction(()=>m_tutorialHand.MouseDown()),
                    new Delay(m_tutorialHand.clickDuration + 0.25f),
                    new MoveRect(m_tutorialHand.gameObject, 0.5f, 0.45f, 0.25f),
                    new MoveRect(m_tutorialHand.gameObject, 0.33f, 0.45f, 0.25f),
                    new MoveRect(m_tutorialHand.gameObject, 0.5f, 0.45f, 0.25f),
                    new CallFunction(()=>{
                        m_tutorialHand.Hide(false);
                        // Reverses the fade, 1 to 0, timed with the hand's hide. The Delay after
                        // it lets the fade finish before the final step switches the wipe off.
                        LeanTween.value(m_wipeImage.gameObject, 1f, 0f, m_tutorialHand.fadeDuration).setOnUpdate(
                            (float val) => {
                                m_wipeImage.alpha = val;
                            }
                        );
                    }),
                    new Delay(m_tutorialHand.fadeDuration)
                )
            ),
            new CallFunction(()=> {
                _inactiveSignaler.Running = true;
                m_tutorialHand.gameObject.SetActive(false);
                m_wipeImage.gameObject.SetActive(false);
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
    /// For later plays it halts the chain and sound, runs the base Stop and marks the signaler
    /// running.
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
