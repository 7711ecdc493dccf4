/*
 * Changes scenes in two steps. The static LoadScene overloads store the target and whether to show
 * a frame, then load the LoadingScene scene. That scene's Start shows or hides m_frame and loads
 * the target asynchronously. A target index of -1 means the target is loaded by name.
 */
using UnityEngine;
using System.Collections;

public class LoadingScene : MonoBehaviour 
{
    private static string _targetSceneName;
    /// <summary>
    /// Defaults to 1, so a LoadingScene opened without an earlier LoadScene call loads build index
    /// 1.
    /// </summary>
    private static int _targetSceneIndex = 1;
	private static bool _showFrame;
	public GameObject m_frame;

	void Start () 
	{
		m_frame.SetActive(_showFrame);
        StartCoroutine("LoadSceneAsyncCoroutine");
	}

    private IEnumerator LoadSceneAsyncCoroutine()
    {
        if (_targetSceneIndex >= 0)
        {
            yield return Application.LoadLevelAsync(_targetSceneIndex);
        }
        else
        {
            yield return Application.LoadLevelAsync(_targetSceneName);
        }
        yield break;
    }

    public static void LoadScene(string name, bool showFrame = false)
    {
		// Only the by-name overload records the scene name and saves the settings to file.
		GlobalSettings.curSceneName = name;
		GlobalSettings.SaveToFile();

        _targetSceneIndex = -1;
        _targetSceneName = name;
		_showFrame = showFrame;
		Application.LoadLevel("LoadingScene");
	}

	public static void LoadScene(int index, bool showFrame = false)
	{
		_targetSceneIndex = index;
		_targetSceneName = string.Empty;
		_showFrame = showFrame;
		Application.LoadLevel("LoadingScene");
	}
}
