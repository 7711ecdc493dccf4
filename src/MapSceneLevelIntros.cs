using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

/// <summary>
/// Has an empty constructor, Start and Update, so adding it to an object changes nothing.
/// </summary>
public class MapSceneLevelIntros : MonoBehaviour {

	public MapSceneLevelIntros() {
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
