/*
 * Plays a two-stage round twice, each time with a different randomly chosen wound, and then runs
 * the outro and loads the results. Awake places the phone and sandwich props at two different
 * random preset slots. In each round the chosen wound drives the x-ray stage. When that stage
 * completes, the object sets swap, an injury line plays, and the second stage runs for the same
 * wound index. After the first round, the disposer is cleared, the idle hints and object sets are
 * restored, two clips play, and TransitionToGame1 runs again without the intro. _woundNumber
 * indexes m_game1Wounds, m_game2Wounds, m_game2FirstLines, m_arrows and m_game2Completes in
 * parallel.
 */
using UnityEngine;
using System.Collections;

using com.bravavel.ActionChain;

public class IntoTheCaveGameController : MonoBehaviour
{
    private const string INJURY1 = "Marshall/marshall_38_4";
    private const string INJURY2 = "Marshall/marshall_38_5";
    private const string SECOND_PLAYTHROUGH = "Marshall/marshall_40_8";
    private const string END_GAME1 = "Marshall/marshall_40_6";

    /// <summary>
    /// Counts completed rounds. Reaching 2 leads to the outro instead of a replay.
    /// </summary>
    private int _playCount;
    /// <summary>
    /// Starts equal to _usedWound, so the selection loop in TransitionToGame1 runs at least once.
    /// </summary>
    private int _woundNumber = -1;
    /// <summary>
    /// Stays -1 through the first round, which selects INJURY1. It then holds the previous round's
    /// wound.
    /// </summary>
    private int _usedWound = -1;

    private bool _inGame2;

    public PlayAndComplete m_game1Intro;

    public PlayAndComplete m_game1IntroExtra;

    public PlayAndComplete m_game1Transition;
    public SelectAndDrag m_game1InputController;
    public PlayAndComplete m_game1Complete;
    public GameObject[] m_disableAfterGame1;
    public GameObject[] m_enableAfterGame1;

    public PlayAndComplete[] m_game2Completes;

    public PlayAndComplete m_tutorial1;
    public IntoTheCaveGameTutorial2 m_tutorial2;

    public PlayAndComplete m_outro;

    public SoundFXPlayer m_soundFx;

    public PlayOnStaySignal m_xray;

    public SignalOnTriggerStay[] m_game1Wounds;
    public GameObject[] m_game2Wounds;
    public RaycastLineDraw[] m_game2FirstLines;
    public TutorialHand[] m_arrows;
    public PlayAndComplete m_inactiveTutorial1;
    public IntoTheCaveGameInactiveTutorial2 m_inactiveTutorial2;
    public AudioClip m_bandageAudioClip;

    public Transform m_phoneParent;
    public Transform m_phone;
    public Transform m_sandwichParent;

    /// <summary>
    /// Indexed together with m_phoneRotations by the same random slot. The sandwich arrays pair up
    /// the same way.
    /// </summary>
    public Vector3[] m_phonePositions;

    public Vector3[] m_phoneRotations;

    public Vector3[] m_sandwichPositions;

    public Vector3[] m_sandwichRotations;

    public InactiveSignaler m_inactivitySignaler;

    private com.bravavel.util.Disposer _disposer;
    private ActionChain _chain;

    private void Awake()
    {
        _playCount = 0;
        m_soundFx.LoadAudioClipLocalizable(INJURY1, INJURY1, 1f);
        m_soundFx.LoadAudioClipLocalizable(INJURY2, INJURY2, 1f);
        m_soundFx.LoadAudioClipLocalizable(SECOND_PLAYTHROUGH, SECOND_PLAYTHROUGH, 1f);
        m_soundFx.LoadAudioClipLocalizable(END_GAME1, END_GAME1, 1f);
        _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();

        _disposer.connect<bool>(m_inactivitySignaler.InactiveSignal, HandleInactivity);
        _disposer.connect(m_inactiveTutorial1.CompletedSignal, InactiveCompleted);
        _disposer.connect(m_inactiveTutorial2.CompletedSignal, InactiveCompleted);

        // The integer Random.Range excludes its upper bound, so four slots give 0 to 3.
        int phoneChosen = Random.Range(0, m_phonePositions.Length);
        m_phoneParent.localPosition = m_phonePositions[phoneChosen];
        m_phone.localRotation = Quaternion.Euler(m_phoneRotations[phoneChosen]);

        int sandwichChosen = Random.Range(0, m_sandwichPositions.Length);
        // Re-rolls until the sandwich slot differs from the phone's. The loop only ends if another
        // index exists in range.
        while (phoneChosen == sandwichChosen)
            sandwichChosen = Random.Range(0, m_sandwichPositions.Length);

        m_sandwichParent.transform.localPosition = m_sandwichPositions[sandwichChosen];
        m_sandwichParent.transform.localRotation = Quaternion.Euler(m_sandwichRotations[sandwichChosen]);
    }

    private IEnumerator Start()
    {
        yield return null;

        // Only the first round goes through the intro. The replay enters at TransitionToGame1.
        _disposer.connect(m_game1Intro.CompletedSignal, TransitionToGame1);
        m_game1Intro.Play();
        // The extra animation plays alongside the intro, but only the intro's completion advances
        // the flow.
        m_game1IntroExtra.Play();
    }

    private void TransitionToGame1()
    {
        // First round: -1 == -1, so any wound is drawn. Second round: with three wounds and wound
        // 1 used before, every draw of 1 is rejected. At least two wounds are needed.
        while (_woundNumber == _usedWound)
        {
            _woundNumber = Random.Range(0, m_game1Wounds.Length);
        }
        // Points the x-ray at the chosen wound's trigger.
        m_xray.emitter = m_game1Wounds[_woundNumber];
        m_game1Wounds[_woundNumber].gameObject.SetActive(true);

        _disposer.connect(m_game1Transition.CompletedSignal, PlayTutorial1);
        m_game1Transition.Play();
    }

    private void PlayTutorial1()
    {
        // Input and the first tutorial start together, and the stage's completion is wired at
        // once.
        m_game1InputController.enabled = true;
        m_tutorial1.Play();
        BeginGame1();
    }

    private void BeginGame1()
    {
        // Reset here so that on a replay the idle hint belongs to the first stage again.
        _inGame2 = false;

        _disposer.connect(m_game1Complete.CompletedSignal, TransitionToGame2);
    }

    private void TransitionToGame2()
    {
        m_inactivitySignaler.Running = false;
        _inGame2 = true;

        // Hides this round's wound trigger so the next round shows only its own choice.
        m_game1Wounds[_woundNumber].gameObject.SetActive(false);
        foreach (var go in m_disableAfterGame1)
        {
            go.SetActive(false);
        }
        foreach (var go in m_enableAfterGame1)
        {
            go.SetActive(true);
        }

        // _usedWound is still -1 only in the first round, so the replay gets INJURY2.
        if(_usedWound == -1)
        {
            _disposer.add(_chain.run(
                              new Sequence(
                              new PlaySound(m_soundFx.GetClip(INJURY1)),
                              new CallFunction(PlayTutorial2))));
        }
        else
        {
            _disposer.add(_chain.run(
                              new Sequence(
                              new PlaySound(m_soundFx.GetClip(INJURY2)),
                              new CallFunction(PlayTutorial2))));
        }
    }

    private void PlayTutorial2()
    {
        m_game2Wounds[_woundNumber].SetActive(true);
        // Resets the global HitPosition shader vector to float.MinValue in every component before
        // the second stage starts.
        Shader.SetGlobalVector("HitPosition", new Vector4(float.MinValue, float.MinValue, float.MinValue, float.MinValue));
        // The tutorial and the idle hint both use the line draw for this wound index. The tutorial
        // also gets the matching arrow.
        m_tutorial2.raycastLineDraw = m_game2FirstLines[_woundNumber];
        m_tutorial2.m_arrow = m_arrows[_woundNumber];
        m_tutorial2.Play();
        m_inactiveTutorial2.raycastLineDraw = m_game2FirstLines[_woundNumber];

        BeginGame2();
    }

    private void BeginGame2()
    {
        // Listens only to the chosen wound's completion component.
        _disposer.connect(m_game2Completes[_woundNumber].CompletedSignal, Game2Complete);
    }

    private void Game2Complete()
    {
        m_soundFx.PlaySoundFXOneShot(m_bandageAudioClip, 0.4f);
        m_inactivitySignaler.Running = false;

        m_tutorial2.HideArrow();
        Debug.Log("Completed playthough: " + _playCount);
        m_game2Wounds[_woundNumber].SetActive(false);

        // Incremented before the check below. The first completion gives 1 and leads to a replay.
        // The second gives 2 and leads to the outro.
        _playCount++;

        // Drops every connection, including idle-hint wiring made in Awake and the completion
        // signal of this wound, so a replay cannot fire handlers twice; the replay wires the idle
        // hints again.
        _disposer.dispose();

        // On the outro path the idle hints are not reconnected. Running was already set to false
        // above.
        if (_playCount == 2)
        {
            PlayOutro();
        }
        else
        {
            // Recorded so the next TransitionToGame1 rejects this wound and TransitionToGame2
            // picks INJURY2.
            _usedWound = _woundNumber;
            _disposer.connect<bool>(m_inactivitySignaler.InactiveSignal, HandleInactivity);
            _disposer.connect(m_inactiveTutorial1.CompletedSignal, InactiveCompleted);
            _disposer.connect(m_inactiveTutorial2.CompletedSignal, InactiveCompleted);

            // Undoes the object swap from TransitionToGame2 so the first stage's scene returns for
            // the replay.
            foreach (var go in m_disableAfterGame1)
            {
                go.SetActive(true);
            }
            foreach (var go in m_enableAfterGame1)
            {
                go.SetActive(false);
            }

            // Plays END_GAME1 and then SECOND_PLAYTHROUGH, then restarts at TransitionToGame1 and
            // skips the intro.
            _disposer.add(_chain.run(
                              new Sequence(
                              new PlaySound(m_soundFx.GetClip(END_GAME1)),
                              new PlaySound(m_soundFx.GetClip(SECOND_PLAYTHROUGH)),
                              new CallFunction(TransitionToGame1))));
        }

    }

    private void PlayOutro()
    {
        _disposer.connect(m_outro.CompletedSignal, GameCompleted);
        m_outro.Play();
    }

    private void GameCompleted()
    {
        LoadingScene.LoadScene("ResultsScene", false);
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
        // Resumes idle detection after a hint finishes.
        m_inactivitySignaler.Running = true;
    }
}
