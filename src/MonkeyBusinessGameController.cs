/*
 * Steps through the first tutorial, the first game, the second tutorial, the second game and then
 * the results scene, with every transition wired once in Awake. m_skipMechanic1 starts at the
 * second tutorial and bypasses the first tutorial and game. Each game's EndTutorialSignal stops
 * its tutorial on the first emission only. The two object groups are toggled so that only the
 * current stage's group is active.
 */
using com.bravavel.ActionChain;

using UnityEngine;
using System.Collections;

public class MonkeyBusinessGameController : MonoBehaviour
{
    /// <summary>
    /// Public static flag that is not read or written in this code.
    /// </summary>
    public static bool FirstTimePlayed = false;

    public bool m_skipMechanic1;

    public PlayAndComplete m_tutorial1;
    public PlayAndComplete m_tutorial2;

    public MonkeyBusinessGame1 m_game1;
    public MonkeyBusinessGame2 m_game2;

    public GameObject m_game1Objects;
    public GameObject m_game2Objects;

    protected com.bravavel.util.Disposer _disposer;

    void Awake()
    {
        // Reuses a Disposer already on the GameObject and only adds one if none exists.
        _disposer = gameObject.GetComponent<com.bravavel.util.Disposer>();

        if (!_disposer)
        {
            _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
        }

        _disposer.connect(m_tutorial1.CompletedSignal, PlayGame1);
        _disposer.connect(m_game1.CompletedSignal, PlayTutorial2);
        _disposer.connect(m_tutorial2.CompletedSignal, PlayGame2);
        _disposer.connect(m_game2.CompletedSignal, Outro);

        // once() limits the stop to the first emission. This connection is made directly, not
        // through the disposer.
        m_game1.EndTutorialSignal.connect(() => m_tutorial1.Stop(false), false).once();
        m_game2.EndTutorialSignal.connect(() => m_tutorial2.Stop(false), false).once();
    }

    IEnumerator Start()
    {
        yield return null;

        // Skipping goes straight to the second tutorial, which also switches the object groups.
        if (m_skipMechanic1)
        {
            PlayTutorial2();
        }
        else
        {
            PlayTutorial1();
        }
    }

    protected void PlayTutorial1()
    {
        m_game1Objects.SetActive(true);
        m_game2Objects.SetActive(false);
        m_tutorial1.Play();
    }

    protected void PlayGame1()
    {
        m_game1.Play();
    }

    protected void PlayTutorial2()
    {
        m_game1Objects.SetActive(false);
        m_game2Objects.SetActive(true);
        m_tutorial2.Play();
    }

    protected void PlayGame2()
    {
        m_game2.Play();
    }

    protected void Outro()
    {
        LoadingScene.LoadScene("ResultsScene", false);
    }
}
