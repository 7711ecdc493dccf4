/*
 * Plays tutorial 1, game 1, tutorial 2 and game 2 in order, each started by the previous one's
 * CompletedSignal. It then resets FirstTimePlayed and loads the results scene.
 */
using UnityEngine;
using System.Collections;

public class UnsinkTheCapnGameController : MonoBehaviour
{
    public PlayAndComplete m_tutorial1;
	public PlayAndComplete m_tutorial2;
	public UnsinkTheCapnGame1 m_game1;
	public UnsinkTheCapnGame2 m_game2;

	public UnityStandardAssets.ImageEffects.DepthOfFieldOpaque m_depthOfField;

	protected com.bravavel.util.Disposer _disposer;

	public static bool FirstTimePlayed = false;

	void Awake()
	{
		_disposer = gameObject.GetComponent<com.bravavel.util.Disposer>();
		if( !_disposer )
		{
			_disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
		}

		_disposer.connect( m_tutorial1.CompletedSignal, PlayGame1 );
		_disposer.connect( m_game1.CompletedSignal, PlayTutorial2 );
		_disposer.connect( m_tutorial2.CompletedSignal, PlayGame2 );
		_disposer.connect( m_game2.CompletedSignal, Outro );

		m_game1.EndTutorialSignal.connect( ()=>
           {
			m_tutorial1.Stop(false);
           }, false ).once();
		
		m_game2.EndTutorialSignal.connect( ()=>
		{
			m_tutorial2.Stop(false);
		}, false ).once();

		// The depth-of-field effect is destroyed in Awake, so it is gone before the scene's first
		// rendered frame.
		Destroy(m_depthOfField);
	}

	IEnumerator Start()
	{
		yield return null;

		PlayTutorial1();
	}

	protected void PlayTutorial1()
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
		// FirstTimePlayed is static, so this reset outlasts the scene load and is seen by later
		// scenes.
		FirstTimePlayed = false;
        LoadingScene.LoadScene( "ResultsScene", false );
    }
}
