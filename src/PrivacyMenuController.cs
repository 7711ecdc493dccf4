/*
 * Drives a menu screen whose submenus are MenuFader children chosen by identifier. Opening fades a
 * submenu in, pushes it on a stack and asks any WebViewPage inside it to show. Closing fades it
 * out, removes it from the stack and closes its page. Escape closes the most recent menu, or opens
 * the exit confirmation when none is open. Buttons reset and save settings, quit, or send a
 * content request when the network is reachable.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrivacyMenuController : MonoBehaviour
{
	public SoundFXPlayer m_soundFXPlayer;
	public AudioClip m_buttonPressAudioClip;

	protected MenuFader[] _menuFaders;

	protected com.bravavel.util.Disposer _disposer;
	protected List<MenuFader> _openMenu;

	protected WebViewPage _webViewPage;

	private void Awake ()
	{
		_disposer = GetComponent<com.bravavel.util.Disposer>();
		_openMenu = new List<MenuFader>();
		_webViewPage = null;

		if(_disposer == null) {
			_disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
		}

		// Passing true includes inactive children, so menus hidden at start can still be found and
		// opened.
		_menuFaders = GetComponentsInChildren<MenuFader>(true);
	}
	
	private void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(_openMenu.Count > 0) {
				// The last entry is the most recently opened menu, so repeated Escape presses
				// unwind menus in reverse order.
				HandleMenuClose(_openMenu[_openMenu.Count - 1].m_identifier);
			} else {
				HandleMenuOpen("BackBtnExitConfirm");
			}
		}
	}

	public void HandleMenuOpen(string id) {
		foreach(MenuFader mf in _menuFaders) {
			// Only the first fader with a matching identifier opens, and an unknown id does
			// nothing.
			if(mf.m_identifier == id) {
				mf.gameObject.SetActive(true);
				mf.FadeIn(0.2f);
				_openMenu.Add(mf);
				_webViewPage = mf.GetComponentInChildren<WebViewPage>();
				if(_webViewPage != null) {
					_webViewPage.RequestView();
				}
				break;
			}
		}
	}

	public void HandleMenuClose(string id) {
		foreach(MenuFader mf in _menuFaders) {
			if(mf.m_identifier == id) {
				mf.FadeOut(0.2f);
				_openMenu.Remove(mf);
				// The closing menu's own page, as a menu opened since may have none.
				_webViewPage = mf.GetComponentInChildren<WebViewPage>();
				if(_webViewPage) {
					_webViewPage.CloseView();
					_webViewPage = null;
				}
				break;
			}
		}
	}

	public void HandleResetClicked() {
		GlobalSettings.Reset();
		GlobalSettings.SaveToFile();
		// The confirmation menu is closed only after the reset settings are saved.
		HandleMenuClose("resetConfirm");
	}

	public void HandleExitClicked() {
		Application.Quit();
	}

	public void HandleMoreDordaTixClicked() {
		if(m_soundFXPlayer != null) {
			m_soundFXPlayer.PlaySoundFXOneShot(m_buttonPressAudioClip, 1f);
		}

		if(Application.internetReachability == NetworkReachability.NotReachable) {
			MobileNativeMessage msg = new MobileNativeMessage("No Network Connection", "You must be connected to the internet to use this feature.");
		} else {
			Upsight.sendContentRequest("more_nick_click", true, true, null);
		}
	}
}
