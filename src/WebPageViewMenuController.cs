/*
 * An overlay menu that requests the web page view after the base open handling, and closes the
 * view before the base close handling runs.
 */
using UnityEngine;

public class WebPageViewMenuController : OverlayMenuController {

	public WebViewPage m_webViewPage;

	#region Public API

	public override void OpenMenuButtonClickedHandler()
	{
		base.OpenMenuButtonClickedHandler();
		m_webViewPage.RequestView();
	}
	
	public override void CloseMenuButtonClickedHandler()
	{
		m_webViewPage.CloseView();
		base.CloseMenuButtonClickedHandler();
	}
	
	#endregion
}
