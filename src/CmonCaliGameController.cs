/*
 * Drives a three-round throw-and-reel game. After the camera intro animation signals completion,
 * each round enables the flick controller; its flick-complete signal starts the buoy pull-in, and
 * the reel-in-complete signal counts a success. Below three successes, the object's exit animation
 * starts the next round. At three, the game marks a reward if it finished within m_rewardTime
 * seconds of the intro, plays an end clip and loads the results scene. _successfulPullInCount
 * picks the voice clips and buoy object, and _inGame2 picks which inactivity tutorial to play.
 */
using UnityEngine;
using System.Collections;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class CmonCaliGameController : MonoBehaviour {

    public float m_rewardTime = 15f;//Time in seconds to reward.
    /// <summary>
    /// Deadline for the reward, set when the intro completes. For example, an intro done at 4 s
    /// with m_rewardTime 15 gives 19, so finishing at 18.5 s earns it.
    /// </summary>
    private float _endTime = 0f;
    private const string END_GAME = "Zuma/zuma_59_8";
    /// <summary>
    /// Indexed by _successfulPullInCount - 1 when a flick completes after at least one reel-in,
    /// where the count is 1 or 2, so two entries cover every case.
    /// </summary>
    private static string[] SUCCESSFUL_THROW_VO = new string[]{
        "Zuma/zuma_59_4",
        "Everest/everest_59_9"
    };
    /// <summary>
    /// Indexed by _successfulPullInCount - 1 after a non-final reel-in, again only with counts 1 or
    /// 2.
    /// </summary>
    private static string[] PULL_BACK_VO = new string[]{
        "Zuma/zuma_59_5",
        "Zuma/zuma_59_6"
    };

    public CmonCaliFlickController m_flickController;
    public CmonCaliBuoyPullIn m_buoyPullIn;
    public CmonCaliBuoyObjectManager m_buoyObjectManager;
    public PlayAndComplete m_tutorial1;
    public PlayAndComplete m_tutorial2;
    public Animator m_cameraIntroAni;
    public Animator m_ZumaAnimator;
    public Animator m_everestAnimator;
    public GameObject m_caliIntroView;
    public Camera m_camera;
    public SoundFXPlayer m_soundFx;
    private int _pullInsNeeded = 3;
    private int _successfulPullInCount;
    private Disposer _disposer;
    private ActionChain _chain;
    public PlayAndComplete m_inactiveTutorial1;
    public PlayAndComplete m_inactiveTutorial2;
    public InactiveSignaler m_inactivitySignaler;
    bool _inGame2;

    private void Awake()
    {
        // Each clip path is passed as both arguments, and the same strings are later passed to
        // PlaySoundFX and GetClip.
        m_soundFx.LoadAudioClipLocalizable(END_GAME, END_GAME);
        foreach (var soundBite in SUCCESSFUL_THROW_VO) {
            m_soundFx.LoadAudioClipLocalizable(soundBite, soundBite);
        }
        foreach (var soundBite in PULL_BACK_VO) {
            m_soundFx.LoadAudioClipLocalizable(soundBite, soundBite);
        }
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();
        m_flickController.enabled = false;
        m_buoyPullIn.enabled = false;
        _successfulPullInCount = 0;
    }

    IEnumerator Start()
    {
        yield return null;
        PlayIntro();
        _disposer.connect<bool>(m_inactivitySignaler.InactiveSignal, HandleInactivity);
        _disposer.connect(m_inactiveTutorial1.CompletedSignal, InactiveCompleted);
        _disposer.connect(m_inactiveTutorial2.CompletedSignal, InactiveCompleted);
    }

    private void PlayIntro()
    {
        // Connect a callback to hit after animation is complete
        _disposer.add(m_cameraIntroAni.GetComponent<GenericAnimationComplete>().aniCompleteSignal.connect(IntroComplete, false).once());
    }

    private void IntroComplete()
    {
        // The intro view is destroyed one second later, while mechanic 1 and the reward timer
        // start at once.
        LeanTween.delayedCall(1.0f, RemoveIntroCali);
        BeginMechanic1();
        _endTime = Time.time + m_rewardTime;
    }

    private void RemoveIntroCali()
    {
        Destroy(m_caliIntroView);
    }

    private void PlayTutorial1()
    {
        m_tutorial1.Play();
    }

    private void BeginMechanic1()
    {
        PlayTutorial1();
        _inGame2 = false;
        m_flickController.enabled = true;
        _disposer.add(m_flickController.flickCompleteSignal.connect(Mechanic1Complete, false).once());
    }

    private void Mechanic1Complete()
    {
        _inGame2 = true;
        // The first flick plays tutorial 2 instead of a voice line; after two reel-ins the count
        // is 2, giving the second clip and the encourage trigger.
        if (_successfulPullInCount == 0)
        {
            m_tutorial2.Play();
        }
        else
        {
            m_soundFx.PlaySoundFX(SUCCESSFUL_THROW_VO[_successfulPullInCount- 1]);
            if (_successfulPullInCount == 2)
            {
                m_everestAnimator.SetTrigger("encourage");
            }
        }

        BeginMechanic2();
    }

    private void BeginMechanic2()
    {
        m_buoyPullIn.enabled = true;
        m_buoyObjectManager.UpdateObjectIndex(_successfulPullInCount);
        _disposer.add(m_buoyPullIn.buoyReelInCompleteSignal.connect(Mechanic2Complete, false).once());
    }

    private void Mechanic2Complete()
    {
        // The non-final branch sets Running back to true at once, so inactivity stays off only
        // after the last reel-in.
        m_inactivitySignaler.Running = false;
        _successfulPullInCount++;
        m_ZumaAnimator.SetTrigger("success");

        if (_successfulPullInCount == _pullInsNeeded)
        {
            _disposer.add(m_buoyObjectManager.exitAnimationCompleteSignal.connect(m_flickController.ResetBuoy, false).once());
            m_buoyObjectManager.PlayObjectExitAnimation();
            GameCompleted();
        }
        else
        {
            m_inactivitySignaler.Running = true;
            m_soundFx.PlaySoundFX(PULL_BACK_VO[_successfulPullInCount - 1]);
            // Both listeners wait on the same exit animation: one starts the next round, the other
            // resets the buoy.
            _disposer.add(m_buoyObjectManager.exitAnimationCompleteSignal.connect(BeginMechanic1, false).once());
            _disposer.add(m_buoyObjectManager.exitAnimationCompleteSignal.connect(m_flickController.ResetBuoy, false).once());
            m_buoyObjectManager.PlayObjectExitAnimation();
        }
    }

    private void GameCompleted()
    {

        if (Time.time <= _endTime)
        {
            GlobalSettings.rewardEarnedState [RescueRewards.ReelHerIn] = true;
        }

        m_everestAnimator.SetTrigger("success");

        _disposer.add(_chain.run(new Sequence(
            new PlaySound(m_soundFx.GetClip(END_GAME)),
            new CallFunction( () => { LoadingScene.LoadScene("ResultsScene"); })
        )));
    }

    void HandleInactivity(bool firstTime)
    {
        //Play first mechanic inactivity if not currently playing
        //other vice play second mechanic inactivity tutorial

        if (!_inGame2)
        {
            m_inactiveTutorial1.Play();
        }
        else
        {
            m_inactiveTutorial2.Play();
        }
    }

    void InactiveCompleted()
    {
        m_inactivitySignaler.Running = true;
    }

}
