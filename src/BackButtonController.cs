/*
 * Lets the Escape key and the app being paused or resumed by the system toggle pause through the
 * scene's PauseMenuController. Its handlers run with animation switched off.
 */
using UnityEngine;

public class BackButtonController : MonoBehaviour
{
	protected PauseMenuController _pauseControl;

	private void Start () {
		_pauseControl = FindObjectOfType(typeof(PauseMenuController)) as PauseMenuController;
		if(!_pauseControl) {
			Debug.Log("BackButtonController should only be used in scenes with a PauseMenuController.");
			Destroy(this);
		}
	}
	
	private void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			// The current pause state is passed in, so Escape resumes through the play handler
			// when paused and pauses otherwise.
			PauseGame(GlobalSettings.isPaused._);
		}
	}

	private void OnApplicationPause(bool pauseStatus) {
		// Does nothing when the game's pause state already matches. Otherwise it toggles, as
		// Escape would.
		if(pauseStatus == GlobalSettings.isPaused._) { return; }
		PauseGame(!pauseStatus);
	}

	protected void PauseGame(bool pauseStatus) {
		// m_animated is saved here, forced off for the handler call, then put back.
		bool animated = _pauseControl.m_animated;
		if(pauseStatus) {
			_pauseControl.m_animated = false;
			_pauseControl.PlayButtonClickedHandler();
			_pauseControl.m_animated = animated;
		} else {
			_pauseControl.m_animated = false;
			_pauseControl.PauseButtonClickedHandler();
			_pauseControl.m_animated = animated;
		}
	}
}
