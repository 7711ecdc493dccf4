/*
 * Plays a slide transition between scenes. The static LoadScene overloads record the target scene
 * and a direction, then load the MissionLoadingScene scene, whose instance reads that static state
 * in Start. m_target slides in to x = 0 while the target scene loads in the background with
 * activation held. Once loading reaches 0.9 the target slides out to the mirrored side, and only
 * when that tween ends is the new scene allowed to activate.
 */
using UnityEngine;
using System.Collections;

public class MissionLoadingScene : MonoBehaviour 
{
	public GameObject m_target;
	public Animator m_movingAnimator;
	public float m_moveTime = 1;
	
	private AsyncOperation _loadSceneOperation;
	private float _originalX;
	
	/// <summary>
	/// These are static so they survive the scene change made by LoadScene; an index of -1 means
	/// the scene is loaded by name.
	/// </summary>
	private static string _targetSceneName;
	private static int _targetSceneIndex = -1;
	private static bool _reverse;
	
	void Start()
	{
		if(m_movingAnimator != null)
		{
			m_movingAnimator.SetBool("Moving", true);
		}
		
		if(_reverse)
		{
			// Reverse mirrors the start position across x = 0 and turns the target 180 degrees
			// about Y. Example: a target at x = -8 starts at 8, moves in to 0, and later moves out
			// to -8.
			m_target.transform.position = new Vector3(-m_target.transform.position.x, m_target.transform.position.y, m_target.transform.position.z);
			m_target.transform.rotation = Quaternion.Euler(m_target.transform.rotation.eulerAngles + new Vector3(0, 180.0f, 0));
		}
		
		_originalX = m_target.transform.position.x;
		
		transform.GetComponents<AudioSource>()[0].Play();
		
		LeanTween.moveX(m_target, 0, m_moveTime).setEase(LeanTweenType.easeOutSine).setOnComplete(MoveInAniComplete);
	}
	
	void MoveInAniComplete()
	{
		if(m_movingAnimator != null)
		{
			m_movingAnimator.SetBool("Moving", false);
		}
		StartCoroutine("LoadSceneAsyncCoroutine");
	}
	
	
	IEnumerator LoadSceneAsyncCoroutine()
	{
		if(_targetSceneIndex >= 0)
		{
			_loadSceneOperation = Application.LoadLevelAsync(_targetSceneIndex);
		}
		else
		{
			_loadSceneOperation = Application.LoadLevelAsync(_targetSceneName);
		}
		_loadSceneOperation.allowSceneActivation = false;

		// With allowSceneActivation off, Unity holds progress at 0.9, so this loop ends when
		// loading is done but the scene is not yet shown.
		while(_loadSceneOperation.progress < 0.9f)
		{
			yield return null;
		}

		if(m_movingAnimator != null)
		{
			m_movingAnimator.SetBool("Moving", true);
		}
		
		transform.GetComponents<AudioSource>()[1].Play();
		LeanTween.moveX(m_target, -_originalX, m_moveTime).setEase(LeanTweenType.easeInSine).setDelay(0.3f).setOnComplete(MoveOutAniComplete);
	}
	
	void MoveOutAniComplete()
	{
		_loadSceneOperation.allowSceneActivation = true;
	}
	
	public static void LoadScene(string name, bool reverse = false)
	{
		GlobalSettings.curSceneName = name;
		GlobalSettings.SaveToFile ();
		
		_targetSceneIndex = -1;
		_targetSceneName = name;
		_reverse = reverse;
		
		Application.LoadLevel("MissionLoadingScene");
	}
	
	/// <summary>
	/// Unlike the name overload, this one does not update or save GlobalSettings.curSceneName.
	/// </summary>
	public static void LoadScene(int index, bool reverse = false)
	{
		_targetSceneIndex = index;
		_targetSceneName = string.Empty;
		_reverse = reverse;
		Application.LoadLevel("MissionLoadingScene");
	}
}
