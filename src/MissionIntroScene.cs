/*
 * Runs a mission intro. The cutscene starts one frame after Start, three voice lines play in order
 * after a one-second delay, and the hidden Go button is activated and faded in after
 * m_goButtonFadeTime. Both timed sequences run on one ActionChain, so either click handler calls
 * stopAll on it before locking both buttons and leaving. Go plays one more line and then passes
 * m_gameScene to MissionLoadingScene, while Back loads MapScene through LoadingScene in reverse.
 */
using com.bravavel.ActionChain;
using com.bravavel.util;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(PlayAll))]
public class MissionIntroScene : MonoBehaviour
{
	/// <summary>
	/// Each clip path is also its lookup key in m_soundFx, so Start and GoButtonClickHandler fetch
	/// clips by these same strings.
	/// </summary>
	private const string INTRO_1 = "Ryder/ryder_8_SC_Intro_1";
	private const string INTRO_2 = "Ryder/ryder_8_SC_Intro_2";
	private const string INTRO_3 = "Ryder/ryder_4_TheMapFirstTime_10";
	private const string AFTER_GO = "Zuma/zuma_8_SC_Intro_1";
	
	public GameObject m_goButton;
	public GameObject m_backButton;
	public PlayAndComplete m_cutscene;
	public string m_gameScene;
	public float m_goButtonFadeTime;
	public SoundFXPlayer m_soundFx;
	
	protected ActionChain _chain;
	protected Disposer _disposer;
	
	//
	// ─── LIFECYCLE ──────────────────────────────────────────────────────────────────
	//
	void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable (INTRO_1, INTRO_1, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (INTRO_2, INTRO_2, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (INTRO_3, INTRO_3, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (AFTER_GO, AFTER_GO, 1.0f);
		
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<ActionChain>();
		// The button starts fully transparent and inactive; the first sequence in Start activates
		// it and then fades the CanvasGroup alpha from 0 to 1 over one second.
		m_goButton.GetComponent<CanvasGroup>().alpha = 0.0f;
		m_goButton.SetActive(false);
	}
	
	void Start()
	{
		StartCoroutine(PlaySceneCoroutine(m_cutscene));

		_disposer.add(_chain.run(new Sequence(new Delay(m_goButtonFadeTime),
		                                      new CallFunction(EnableGoButton),
		                                      new CanvasGroupAlphaTo(m_goButton, 1, 1))));

		_disposer.add(_chain.run(new Sequence (new Delay(1.0f),
		                                       new PlaySound(m_soundFx.GetClip(INTRO_1), 1.0f),
		                                       new PlaySound(m_soundFx.GetClip(INTRO_2), 1.0f),
		                                       new PlaySound(m_soundFx.GetClip(INTRO_3), 1.0f))));
	}
	
	public void EnableGoButton()
	{
		m_goButton.SetActive(true);
	}
	
	/// <summary>
	/// Yields once before calling Play, so the cutscene starts on the frame after Start rather than
	/// inside it.
	/// </summary>
	private IEnumerator PlaySceneCoroutine(PlayAndComplete scene)
	{
		yield return null;
		scene.Play();
	}
	
	private void LoadMission()
	{
		MissionLoadingScene.LoadScene(m_gameScene);
	}
	
	//
	// ─── UI CLICK HANDLERS ──────────────────────────────────────────────────────────
	//
	public void GoButtonClickHandler()
	{
		//disable buttons
		_chain.stopAll();
		// Disabling the Button components blocks further clicks on either button while the closing
		// voice line plays and the next scene loads.
		m_goButton.GetComponent<Button>().enabled = false;
		m_backButton.GetComponent<Button>().enabled = false;
		
		
		_disposer.add(_chain.run(new Sequence(new PlaySound(m_soundFx.GetClip(AFTER_GO), 1.0f),
		                                      new CallFunction(LoadMission))));
	}
	
	public void BackButtonClickHandler()
	{
		//disable buttons
		_chain.stopAll();
		m_goButton.GetComponent<Button>().enabled = false;
		m_backButton.GetComponent<Button>().enabled = false;

		LoadingScene.LoadScene("MapScene", true);
	}
	
	
}
