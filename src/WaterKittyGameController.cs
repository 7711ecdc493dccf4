/*
 * Sequences a four-step game: tutorial 1, game 1, tutorial 2, game 2, then the results scene. Each
 * step's CompletedSignal starts the next step. The connections go through a Disposer, and an
 * existing Disposer on the object is reused rather than a second one being added.
 */
using com.bravavel.ActionChain;
using com.bravavel.util;
using UnityEngine;

public class WaterKittyGameController : MonoBehaviour
{
	public static bool FirstTimePlayed = false;
	
	public PlayAndComplete m_tutorial1;
	public PlayAndComplete m_tutorial2;
	
	public WaterKittyGame1 m_game1;
	public WaterKittyGame2 m_game2;
	
	protected Disposer _disposer;

	//
	// ─── LIFECYCLE ──────────────────────────────────────────────────────────────────
	//
	void Awake()
	{
		_disposer = gameObject.GetComponent<Disposer>();
		if (!_disposer) 
		{
			_disposer = gameObject.AddComponent<Disposer>();
		}

		_disposer.connect(m_tutorial1.CompletedSignal, PlayGame1);
		_disposer.connect(m_game1.CompletedSignal, PlayTutorial2);
		_disposer.connect(m_tutorial2.CompletedSignal, PlayGame2);
		_disposer.connect(m_game2.CompletedSignal, Outro);
		
		// Each game's EndTutorialSignal stops its tutorial, and once() limits that to the first
		// signal.
		m_game1.EndTutorialSignal.connect(delegate { m_tutorial1.Stop(); }).once();
		m_game2.EndTutorialSignal.connect(delegate { m_tutorial2.Stop(); }).once();
	}
	
	/// <summary>
	/// Plays tutorial 1 on the frame after Start instead of during it.
	/// </summary>
	System.Collections.IEnumerator Start()
	{
		yield return null;
		m_tutorial1.Play();
	}
	
	//
	// ─── STEPS ──────────────────────────────────────────────────────────────────────
	//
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
		FirstTimePlayed = false;
		LoadingScene.LoadScene("ResultsScene");
	}
	
	
}
