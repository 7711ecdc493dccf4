/*
 * Runs a two-stage scene: a rapid-tap stage that starts together with its tutorial, then an object
 * swap and a transition, then the second tutorial together with the drag stage. Victory plays an
 * end sound and then loads the results scene. There is no outro step. Handlers are chained by
 * connecting each one to a component's signal through the disposer before that component starts.
 * Idle hints depend on the stage flag, and finishing a hint turns detection back on.
 */
using UnityEngine;

using com.bravavel.ActionChain;
using System.Collections;

public class OhDeerGameController : MonoBehaviour
{
    private const string END_GAME = "Everest/everest_44_8";

    private bool _inGame2;

    /// <summary>
    /// Start enables all of these together. Only the tap-count component below ends the stage.
    /// </summary>
    public RapidTapTracker[] m_game1InputControllers;

    public SignalOnTapCount m_game1Complete;

    public GameObject[] m_disableAfterGame1;
    public GameObject[] m_enableAfterGame1;

    public SelectAndDrag m_game2InputController;

    public VictorySignaller m_game2Complete;

    public PlayAndComplete m_transition;

    public PlayAndComplete m_tutorial1;
    public PlayAndComplete m_tutorial2;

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

        foreach (var controller in m_game1InputControllers)
        {
            controller.enabled = true;
        }
        m_game2InputController.enabled = false;

        PlayTutorial1();
    }

    private void PlayTutorial1()
    {
        m_tutorial1.Play();
        BeginGame1();
    }

    private void BeginGame1()
    {
        // The signal passes the SignalOnTapCount that fired, which TransitionToGame2 receives.
        _disposer.connect<SignalOnTapCount>(m_game1Complete.TapsCompleteSignal, TransitionToGame2);
    }

    /// <summary>
    /// The sender argument is not used.
    /// </summary>
    private void TransitionToGame2(SignalOnTapCount s)
    {
        _inGame2 = true;
        m_inactivitySignaler.Running = false;
        foreach (var go in m_disableAfterGame1)
        {
            go.SetActive(false);
        }
        foreach (var go in m_enableAfterGame1)
        {
            go.SetActive(true);
        }

        _disposer.connect(m_transition.CompletedSignal, PlayTutorial2);
        m_transition.Play();
    }

    private void PlayTutorial2()
    {
        // The drag stage's input and completion wiring start together with the second tutorial,
        // without waiting for it to finish.
        m_game2InputController.enabled = true;
        m_tutorial2.Play();
        BeginGame2();
    }

    private void BeginGame2()
    {
        _disposer.connect(m_game2Complete.VictorySignal, GameCompleted);
    }

    private void GameCompleted()
    {
        // Stops idle hints before the end sound and the scene load.
        m_inactivitySignaler.Running = false;
        _disposer.add(_chain.run(new Sequence(
                                  new PlaySound(m_soundFx.GetClip(END_GAME)),
                                  new CallFunction(() => LoadingScene.LoadScene("ResultsScene", false))
                                  )
                              )
                     );
    }
    
    /// <summary>
    /// firstTime is ignored. The stage flag picks the hint.
    /// </summary>
    private void HandleInactivity(bool firstTime)
    {
        if(_inGame2)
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
