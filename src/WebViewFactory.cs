using UnityEngine;

/// <summary>
/// Makes the web views for WebViewController and WebViewPage; callers set margins, visibility and
/// the URL, and destroy the view on close.
/// </summary>
public class WebViewFactory : MonoBehaviour
{
	public WebViewObject CreateWebViewObject()
	{
		WebViewObject webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		webViewObject.Init();
		return webViewObject;
	}
}
