/*
 * On Start, and after one frame if m_delayOneFrame is set, asks the background music controller
 * singleton to switch to m_audioClip, or logs that the controller doesn't exist.
 */
using System.Collections;
using UnityEngine;

public class PlayBGMusicOnStart : MonoBehaviour {
	public AudioClip m_audioClip;
	public bool m_delayOneFrame = true;
	
	IEnumerator Start() {
		if (m_delayOneFrame) {
			yield return null;
		}
		if (BGMusicManagerController.Instance != null) {
			BGMusicManagerController.Instance.ChangeTrack(m_audioClip);
		} else {
			Debug.Log ("BG Music Controller doesn't exist");
		}
	}
}
