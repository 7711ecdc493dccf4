/*
 * Runs a two-stage minigame as a chain of signal callbacks: an intro, the first tutorial with the
 * wiping stage, a transition, the second tutorial with the pull-in stage, an outro, and then an
 * end sound before the results scene loads. Each step connects the next handler to a component's
 * completion signal through the shared disposer and then starts that component. An inactivity
 * signaler plays an idle hint chosen by the stage flag. Finishing a hint turns the signaler back
 * on.
 */
using com.bravavel.ActionChain;

using UnityEngine;
using System.Collections;

public class GiveADogABoneGameController : MonoBehaviour
{
    
    private const string END_GAME = "Rubble/rubble_54_6";

    /// <summary>
    /// Counts wipe signals from the sections. It moves to the second stage when it equals
    /// m_game1Complete.Length.
    /// </summary>
    private int _wipedCount;
    /// <summary>
    /// Picks which idle hint HandleInactivity plays. Only TransitionToGame2 sets it, and nothing
    /// resets it.
    /// </summary>
    private bool _inGame2;

    public PlayAndComplete m_intro;

    public WipeTexture m_game1InputController;
    public WipeSection[] m_game1Complete;
    public GameObject[] m_disableAfterGame1;
    public GameObject[] m_enableAfterGame1;

    public GiveADogABonePullIn m_game2InputController;
    public GiveADogABonePullIn m_game2Complete;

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
        // Loads the end clip under the key that GameCompleted later passes to GetClip.
        m_soundFx.LoadAudioClipLocalizable(END_GAME, END_GAME, 1f);
        _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();

        // These idle-hint connections are made once and last for the whole scene.
        _disposer.connect<bool>(m_inactivitySignaler.InactiveSignal, HandleInactivity);
        _disposer.connect(m_inactiveTutorial1.CompletedSignal, InactiveCompleted);
        _disposer.connect(m_inactiveTutorial2.CompletedSignal, InactiveCompleted);

    }

    IEnumerator Start()
    {
        // Waits one frame before disabling input and starting the intro.
        yield return null;

        m_game1InputController.enabled = false;
        m_game2InputController.enabled = false;
        _disposer.connect(m_intro.CompletedSignal, PlayTutorial1);
        m_intro.Play();
    }

    private void PlayTutorial1()
    {
        // The first stage starts together with its tutorial and does not wait for the tutorial to
        // finish.
        m_tutorial1.Play();
        BeginGame1();
    }

    private void BeginGame1()
    {
        m_game1InputController.enabled = true;
        foreach (var section in m_game1Complete)
        {
            _disposer.connect(section.WipedSignal, IncremementGame1);
        }
    }

    private void IncremementGame1()
    {
        ++_wipedCount;
        // Equality fires exactly once. With three sections, the third signal makes 3 == 3. If the
        // array is empty, nothing is connected, so the transition never happens.
        if (_wipedCount == m_game1Complete.Length)
        {
            TransitionToGame2();
        }
    }

    private void TransitionToGame2()
    {
        // Pauses idle detection. In this file only InactiveCompleted sets Running back to true.
        m_inactivitySignaler.Running = false;

        _inGame2 = true;

        m_game1InputController.enabled = false;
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
        // Pull-in input is live during the second tutorial. Completion is only listened for after
        // the tutorial ends.
        m_game2InputController.enabled = true;
        _disposer.connect(m_tutorial2.CompletedSignal, BeginGame2);
        m_tutorial2.Play();
    }

    private void BeginGame2()
    {
        _disposer.connect(m_game2Complete.PullInCompleteSignal, PlayOutro);
    }

    private void PlayOutro()
    {
        m_inactivitySignaler.Running = false;
        _disposer.connect(m_outro.CompletedSignal, GameCompleted);
        m_outro.Play();
    }

    private void GameCompleted()
    {
        // Plays the end clip and then loads the results scene. Adding the running chain to the
        // disposer ties it to the disposer.
        _disposer.add(_chain.run(new Sequence(
                              new PlaySound(m_soundFx.GetClip(END_GAME)),
                              new CallFunction(() => LoadingScene.LoadScene("ResultsScene", false))
                              )
                          )
                 );
    }
    
    /// <summary>
    /// firstTime is ignored. Only the stage flag picks the hint.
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
        // Resumes idle detection once a hint has finished.
        m_inactivitySignaler.Running = true;
    }
}
