/*
 * Shows a locally stored HTML page in a web view. RequestView asks the PageUpdater with a matching
 * pageName to refresh the page. That updater's OnPageUpdated message reaches this component if it
 * sits on the updater's object or an ancestor, and creates a single web view for the local copy.
 * OnGUI draws two toggle buttons for testing.
 */
using System.IO;
using System.Linq;
using UnityEngine;

public class WebViewController : MonoBehaviour {
	
	public WebViewFactory m_webViewFactory;
	
	private string _fileName;
	private WebViewObject _webViewObject;
	
	public void RequestView( string fileName ) {
		
		_fileName = fileName;
		
		// A PageUpdater with this pageName must exist in the scene; otherwise FirstOrDefault
		// yields null.
		PageUpdater pageUpdater = FindObjectsOfType<PageUpdater>().Where( pu => pu.pageName == fileName ).FirstOrDefault();
		
		pageUpdater.UpdatePage();
	}

	public void CloseView() 
	{
		if (_webViewObject) {
			_webViewObject.Destroy();
		}

		_webViewObject = null;
	}
	
	public void OnPageUpdated( bool success ) {
		
		// The success flag is not consulted. Whatever file exists at the path PageUpdater writes
		// to is loaded.
		string uri = Application.persistentDataPath + "/" + _fileName;

		Debug.Log("Init web view");

		// A view is created only when none exists, so a later update while it is open leaves it as
		// it is.
		if( m_webViewFactory != null && _webViewObject == null) {

			_webViewObject = m_webViewFactory.CreateWebViewObject();

			// Margins are 5% of the camera width, 20% and 5% of its height, and 5% of its width,
			// in argument order. On a 1080×1920 screen that gives 54, 384, 54, 96.
			_webViewObject.SetMargins((int)( Camera.main.pixelWidth * 0.05f ),
			                         (int)( Camera.main.pixelHeight * 0.2f ),
			                         (int)( Camera.main.pixelWidth * 0.05f ),
			                         (int)( Camera.main.pixelHeight * 0.05f ));

			_webViewObject.SetVisibility( true );

			if (File.Exists(uri)) {
				Debug.Log("Load file");
				_webViewObject.LoadURL("file://" + uri);
			} else {
				Debug.Log("Load failed");
				// When no local file exists, a fallback page is loaded from the Android asset
				// path.
				_webViewObject.LoadURL("file:///android_asset/error.htm");
			}
		}
	}

	void OnGUI() 
	{
		if (GUI.Button(new Rect(10, 10, 140, 70), "Tap: EULA"))
		{
			if (_webViewObject != null) 
			{
				CloseView();
			}
			else
			{
				RequestView( "eula.htm" );
			}
		}
		else if( GUI.Button(new Rect(10, 90, 140, 70), "Tap: PP"))
		{
			if (_webViewObject != null) 
			{
				CloseView();
			}
			else
			{
				RequestView( "pp.htm" );
			}
		}
	}
}
