/*
 * Runs a two-stage scene: the first tutorial and drag stage, a transition, the second tutorial
 * with the drag and flick controllers, and then the victory signal, the outro, an end sound and
 * the results scene. Start sets a deadline, and PlayOutro grants a reward if victory arrives by
 * that deadline. Each step connects the next handler to a component's signal through the disposer
 * before starting that component. Idle hints are picked by the stage flag, and finishing a hint
 * re-enables the signaler.
 */
using com.bravavel.ActionChain;
using System.Collections;

using UnityEngine;

public class LostPenguinsGameController : MonoBehaviour
{
    private const string END_GAME = "Chase/chase_30_8";

    /// <summary>
    /// Seconds after Start within which reaching the outro earns the reward. If Start runs at 2.5
    /// s, the deadline is 62.5 s.
    /// </summary>
    public float m_rewardTime = 60f;
    /// <summary>
    /// Guards GameCompleted so the end chain starts at most once, even if the outro signals
    /// completion again.
    /// </summary>
    private bool _playedEnd = false;
    private float _endTime;

    private bool _inGame2;

    public SelectAndDrag m_game1InputController;

    public PlayAndComplete m_game1Complete;

    public GameObject[] m_disableAfterGame1;
    public GameObject[] m_enableAfterGame1;

    public SelectAndDrag m_game2InputController;
    public LostPenguinsFlickSwapper m_game2Controller2;

    public VictorySignaller m_game2Complete;

    public PlayAndComplete m_transition;

    public PlayAndComplete m_tutorial1;
    public PlayAndComplete m_tutorial2;

    public PlayAndComplete m_outro;
    public SoundFXPlayer m_soundFx;

    public PlayAndComplete m_inactiveTutorial1;

    public PlayAndComplete m_inactiveTutorial2;
    public InactiveSignaler m_inactivitySignaler;

    private com.bravavel.util.Disposer _disposer;
    private ActionChain _chain;

    private void Awake()
    {
        m_soundFx.LoadAudioClipLocalizable(END_GAME, END_GAME, 1f);
        _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();

        _disposer.connect<bool>(m_inactivitySignaler.InactiveSignal, HandleInactivity);
        _disposer.connect(m_inactiveTutorial1.CompletedSignal, InactiveCompleted);
        _disposer.connect(m_inactiveTutorial2.CompletedSignal, InactiveCompleted);
    }

    IEnumerator Start()
    {
        yield return null;

        // Read after the one-frame wait, so the window is counted from the second frame.
        _endTime = Time.time + m_rewardTime;

        // First-stage input is live while the tutorial plays, but its completion is wired only
        // after the tutorial finishes.
        m_game1InputController.enabled = true;
        m_game2InputController.enabled = false;
        m_game2Controller2.enabled = false;
        PlayTutorial1();
    }

    private void PlayTutorial1()
    {
        _disposer.connect(m_tutorial1.CompletedSignal, BeginGame1);
        m_tutorial1.Play();
    }

    private void BeginGame1()
    {
        _disposer.connect(m_game1Complete.CompletedSignal, TransitionToGame2);
    }

    private void TransitionToGame2()
    {
        m_inactivitySignaler.Running = false;
        foreach (var go in m_disableAfterGame1)
        {
            go.SetActive(false);
        }
        foreach (var go in m_enableAfterGame1)
        {
            go.SetActive(true);
        }
        _inGame2 = true;

        _disposer.connect(m_transition.CompletedSignal, PlayTutorial2);
        m_transition.Play();
    }

    private void PlayTutorial2()
    {
        m_game2InputController.enabled = true;
        // Both second-stage controllers switch on when the second tutorial starts.
        m_game2Controller2.enabled = true;

        _disposer.connect(m_tutorial2.CompletedSignal, BeginGame2);
        m_tutorial2.Play();
    }

    private void BeginGame2()
    {
        _disposer.connect(m_game2Complete.VictorySignal, PlayOutro);
    }

    private void PlayOutro()
    {
        m_inactivitySignaler.Running = false;

        // The comparison is inclusive, so finishing exactly at the deadline still earns the
        // reward. This code only ever sets the flag to true.
        if (Time.time <= _endTime)
            GlobalSettings.rewardEarnedState[RescueRewards.IcySliders] = true;

        _disposer.connect(m_outro.CompletedSignal, GameCompleted);
        m_outro.Play();
    }

    private void GameCompleted()
    {
        if (!_playedEnd)
        {
            _playedEnd = true;
            // Plays the clip through the player's own audio source and then loads the results
            // scene.
            _disposer.add(_chain.run(new Sequence(
                                  new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(END_GAME)),
                                  new CallFunction(() => LoadingScene.LoadScene("ResultsScene", false))
                                  )
                              )
                     );
        }

    }
    /// <summary>
    /// firstTime is ignored. The stage flag picks the hint.
    /// </summary>
    private void HandleInactivity(bool firstTime)
    {
        if (_inGame2)
        {
            m_inactiveTutorial2.Play();
        }
        else
        {
            m_inactiveTutorial1.Play();
        }
    }

    private void InactiveCompleted()
    {
        m_inactivitySignaler.Running = true;
    }
}
