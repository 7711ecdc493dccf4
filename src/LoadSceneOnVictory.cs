using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using com.bravavel.util;

public enum LoadType
{
    Normal, Mission, MissionReversed,
    Loading = Normal
}

// Put this component on a scene that you want to load once the player reaches
// victory in the current scene. It will find an IHaveAVictorySignal component
// and add a handler that will load the specified scene when that signal is
// emitted.

public class LoadSceneOnVictory : MonoBehaviour
{
	private SignalConnection _victorySignalConnection;

	public string m_sceneName = "ResultsScene";
	public bool m_searchForVictoryObject = true;
	public IHaveAVictorySignal m_victoryObject;
	public LoadType m_loadType = LoadType.Normal;

	private void Start()
	{
		// An object assigned in the inspector is never connected here; only a found object gets
		// the handler.
		if (m_victoryObject == null && m_searchForVictoryObject) 
		{
				// Takes the first GameObject with an IHaveAVictorySignal component; if there are
				// several, which one wins depends on search order.
				List<GameObject> gameObjects = FindObjectsOfType<GameObject>().ToList();
				GameObject go = gameObjects.FirstOrDefault(go2 => go2.GetComponent<IHaveAVictorySignal>() != null);

				if (go != null) 
				{
					m_victoryObject = go.GetComponent<IHaveAVictorySignal>();
					_victorySignalConnection = m_victoryObject.VictorySignal.connect(VictoryHandler);
				}

		}

	}

	/// <summary>
	/// If m_victoryObject was assigned but never connected, this disconnects a null connection.
	/// </summary>
	private void OnDisable()
	{
		if (m_victoryObject != null)
		{
			m_victoryObject.VictorySignal.disconnect(_victorySignalConnection);
		}
	}

	private void VictoryHandler()
	{
		// Mission and MissionReversed differ only in the flag passed to MissionLoadingScene.
		switch (m_loadType) 
		{
			case LoadType.Normal:
			LoadingScene.LoadScene(m_sceneName);
			break;
			case LoadType.Mission:
			MissionLoadingScene.LoadScene(m_sceneName, false);
			break;
			case LoadType.MissionReversed:
			MissionLoadingScene.LoadScene(m_sceneName, true);
			break;
		}
	}
}
