/*
 * Runs an intro, then two counting stages, then plays an end clip and loads the results scene.
 * Stage 1 enables the colliders and counts completion signals from m_game1Complete. When the count
 * reaches that array's length, it swaps scene objects, plays a transition and then starts tutorial
 * 2 with stage 2. Stage 2 enables the drag input and counts m_game2Complete the same way. _inGame2
 * chooses which inactivity tutorial plays.
 */
using UnityEngine;
using System.Collections;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class ComeHomePigsGameController : MonoBehaviour {

    public PlayAndComplete m_intro;
    public Collider[] m_game1InputController;
    public PlayAndComplete[] m_game1Complete;
    public GameObject[] m_disableAfterGame1;
    public GameObject[] m_enableAfterGame1;
    public MultiSelectAndDrag m_game2InputController;
    public PlayAndComplete[] m_game2Complete;
    public PlayAndComplete m_transition;
    public PlayAndComplete m_tutorial1;
    public PlayAndComplete m_tutorial2;
    public PlayAndComplete m_outro;
    public SoundFXPlayer m_soundFx;
    public PlayAndComplete m_inactiveTutorial1;
    public PlayAndComplete m_inactiveTutorial2;
    public InactiveSignaler m_inactivitySignaler;
    public GameObject m_clawContainer;

    /// <summary>
    /// Counts completions, not distinct objects, so one entry completing twice also counts twice.
    /// </summary>
    private int _clickedCount;
    private int _successCount;
    private Disposer _disposer;
    private ActionChain _chain;
    private const string END_GAME = "Chase/chase_79_9";
    bool _inGame2;

    private void Awake()
    {
        m_soundFx.LoadAudioClipLocalizable(END_GAME, END_GAME);
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();
        _disposer.connect<bool>(m_inactivitySignaler.InactiveSignal, HandleInactivity);
        _disposer.connect(m_inactiveTutorial1.CompletedSignal, InactiveCompleted);
        _disposer.connect(m_inactiveTutorial2.CompletedSignal, InactiveCompleted);
    }

    private IEnumerator Start()
    {
        yield return null;
        // Input stays off until the intro finishes and tutorial 1 starts.
        foreach (var collider in m_game1InputController) {
            collider.enabled = false;
        }
        m_game2InputController.enabled = false;
        _disposer.connect(m_intro.CompletedSignal, PlayTutorial1);
        m_intro.Play();
    }

    private void PlayTutorial1()
    {
        // Stage 1 input is enabled at the same time as tutorial 1, not after it completes.
        m_tutorial1.Play();
        BeginGame1();
    }

    private void BeginGame1()
    {
        foreach (var collider in m_game1InputController)
        {
            collider.enabled = true;
        }
        foreach (var complete in m_game1Complete)
        {
            _disposer.connect(complete.CompletedSignal, IncremementGame1);
        }
    }

    private void IncremementGame1()
    {
        _clickedCount++;
        // For example, with three entries the third completion triggers the transition; an empty
        // array connects no signal, so stage 2 is never reached.
        if (_clickedCount == m_game1Complete.Length)
        {
            TransitionToGame2();
        }
    }

    private void TransitionToGame2()
    {
        // Stops inactivity prompts; in this class only InactiveCompleted sets Running back to
        // true.
        m_inactivitySignaler.Running = false;
        _inGame2 = true;
        foreach (var collider in m_game1InputController)
        {
           collider.enabled = false;
        }

        foreach (GameObject gameObj in m_disableAfterGame1)
        {
            gameObj.SetActive(false);
        }

        foreach (GameObject gameObj in m_enableAfterGame1)
        {
            gameObj.SetActive(true);
        }

        _disposer.connect(m_transition.CompletedSignal, PlayTutorial2);
        m_transition.Play();
        // Invoke finds HideClaw by its name, so renaming that method breaks this call; the claw
        // hides 1.5 seconds into the transition.
        Invoke("HideClaw", 1.5f);
    }

    private void PlayTutorial2()
    {
        m_tutorial2.Play();
        BeginGame2();
    }

    private void BeginGame2()
    {
        m_game2InputController.enabled = true;
        foreach (var complete in m_game2Complete) {
            _disposer.connect(complete.CompletedSignal, IncremementGame2);
        }
    }

    private void IncremementGame2()
    {
        _successCount++;
        Debug.Log(_successCount);
        // Same count-to-length rule as stage 1, over m_game2Complete.
        if (_successCount == m_game2Complete.Length)
        {
            PlayOutro();
        }
    }

    private void PlayOutro()
    {
        // Done with mechanics
        GameCompleted();
    }

    private void GameCompleted()
    {
        // Plays the end clip, then loads the results scene.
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

    public void HideClaw()
    {
        m_clawContainer.SetActive(false);
    }

}
