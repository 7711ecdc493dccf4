/*
 * Sequences a scene of two tutorials and two games. Awake wires each part's completion signal to
 * start the next, so tutorial 1 leads to game 1, then tutorial 2, then game 2, and then Outro,
 * which loads the results scene. Start waits one frame. It then calls game 1's outro when
 * m_skipMechanic1 is set, or otherwise plays the camera animation after 0.1 seconds.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class BabyBirdGameController : MonoBehaviour {

    public CameraPathAnimator m_cameraAnimator;
    public SoundFXPlayer m_soundFx;
    public PlayAndComplete m_tutorial1;
    public PlayAndComplete m_tutorial2;
    public BabyBirdGame1 m_game1;
    public BabyBirdGame2 m_game2;

    public bool m_skipMechanic1;

    public static bool FirstTimePlayed = false;

    protected Disposer _disposer;
    protected ActionChain _chain;

    private void Awake()
    {
        // Reuses a Disposer or ActionChain already on this object and adds one only when none
        // exists.
        _disposer = gameObject.GetComponent<Disposer>();
        if (!_disposer)
            _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.GetComponent<ActionChain>();
        if (!_chain)
            _chain = gameObject.AddComponent<ActionChain>();

        _disposer.connect(m_tutorial1.CompletedSignal,     PlayGame1);
        _disposer.connect(m_game1.CompletedSignal,         PlayTutorial2);
        _disposer.connect(m_tutorial2.CompletedSignal,     PlayGame2);
        _disposer.connect(m_game2.CompletedSignal,         Outro);

        // Each game's EndTutorialSignal stops the tutorial shown over it.
        m_game1.EndTutorialSignal.connect(() => { m_tutorial1.Stop(); }).once();
        m_game2.EndTutorialSignal.connect(() => { m_tutorial2.Stop(); }).once();
    }

    System.Collections.IEnumerator Start()
    {
        yield return null;

        if (m_skipMechanic1)
        {
            m_game1.PlayOutro();
        }
        else
        {
            LeanTween.delayedCall( .1f, m_cameraAnimator.Play);
        }
    }

    public void CameraIntroComplete()
    {
        m_cameraAnimator.Pause();
    }

    /// <summary>
    /// Starts the chain wired in Awake; tutorial 1's completion then starts game 1.
    /// </summary>
    public void PlayTutorial1()
    {
        m_tutorial1.Play();
    }

    protected void PlayGame1()
    {
        m_game1.Play();
    }

    protected void PlayTutorial2()
    {
        m_tutorial2.Play();
    }

    protected void PlayGame2()
    {
        m_game2.Play();
    }

    protected void Outro()
    {
        _disposer.add(_chain.run(new Sequence(
            new Delay(0.2f),
            new CallFunction(() => { 
                LoadingScene.LoadScene("ResultsScene"); })
        )));
    }
}
