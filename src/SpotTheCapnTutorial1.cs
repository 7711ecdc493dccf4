/*
 * Plays a drag demonstration with the goggles shown. The hand jumps to viewport point (0.5, 0.5),
 * fades in, presses, drags to (0.75, 0.5) over 0.5 s, releases and fades out while a voice clip
 * plays. The inactivity signaler is then switched on and the hand deactivated.
 * SpotTheCapnGameController.FirstTimePlayed decides how completion works. When it is true,
 * Complete is the chain's last step and Stop does nothing. When it is false, Complete is called
 * right after the chain starts, and Stop cancels the chain and the sound before switching the
 * signaler on.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;


public class SpotTheCapnTutorial1 : PlayAndComplete
{
    protected const string TUT1 = "Ryder/ryder_96_2";
    public SoundFXPlayer m_soundFx;
    public GameObject m_goggles;
    public TutorialHand m_tutorialHand;
    

    protected Disposer _disposer;
    protected ActionChain _chain;
    protected InactiveSignaler _inactiveSignaler;

    private void Awake()
    {
        m_soundFx.LoadAudioClipLocalizable(TUT1, TUT1, 1f);

        // Reuses a Disposer or ActionChain already on the object and adds one only if none is
        // there.
        _disposer = gameObject.GetComponent<Disposer>();
        if (_disposer == null)
        {
            _disposer = gameObject.AddComponent<Disposer>();
        }

        _chain = gameObject.GetComponent<ActionChain>();
        if (_chain == null)
        {
            _chain = gameObject.AddComponent<ActionChain>();
        }

        // This is not added when missing, so the object must carry an InactiveSignaler for Play's
        // final step and for Stop.
        _inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
    
        m_goggles.SetActive(true);
    }

    public override void Play()
    {
        m_tutorialHand.gameObject.SetActive(true);
        Sequence actions = new Sequence(
            new Parallel(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(TUT1), 1f, false),
                new Sequence(
    	            new MoveRect (m_tutorialHand.gameObject, .5F, .5F, 0),
                    new CallFunction(() => m_tutorialHand.Show(false)),
                    new Delay(m_tutorialHand.fadeDuration + .1f),
                    new CallFunction(m_tutorialHand.MouseDown),
                    new Delay(m_tutorialHand.clickDuration + .25f),
                    new MoveRect(m_tutorialHand.gameObject, .75F, .5F, .5F),
                    new CallFunction(m_tutorialHand.MouseUp),
                    new Delay (m_tutorialHand.clickDuration + .25f),
                    new CallFunction(m_tutorialHand.Hide),
                    new Delay(m_tutorialHand.fadeDuration)
                )
            ),
            new CallFunction(() => 
                {
                    _inactiveSignaler.Running = true;
                    m_tutorialHand.gameObject.SetActive(false);
                }
            )
        );

        if (SpotTheCapnGameController.FirstTimePlayed)
        {
            actions.add(new CallFunction(Complete));
        }

        _disposer.add(_chain.run(actions));

        if (!SpotTheCapnGameController.FirstTimePlayed)
        {
            Complete();
        }
    }

    public override void Stop (bool triggerComplete)
    {
        if (SpotTheCapnGameController.FirstTimePlayed)
        {
            return;
        }

        _chain.stopAll();
        m_soundFx.StopAll();

        base.Stop(triggerComplete);
        _inactiveSignaler.Running = true;
    }
}
