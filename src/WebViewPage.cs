/*
 * Shows a localized HTML page in a web view. Awake builds the page name from the region prefix
 * and, when persistentDataPath has no copy, copies the streamingAssets file with GetFile, which
 * then starts RefreshPage to download the remote version over it. RequestView marks the page as
 * wanted and refreshes; PageUpdated opens a view only while wanted and none exists. CloseView
 * destroys the view so the next request builds a new one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class WebViewPage : MonoBehaviour
{
	public static bool AnyWebViewVisible = false;
	
	public string m_pageName;
	public string m_remoteURL;

	public WebViewFactory m_webViewFactory;

	private string _localPath;
	private WebViewObject _webViewObject;
	private bool _bShow = false;

	public bool Showing
	{
		get { return _bShow; }
	}

	void Awake()
	{
		// m_pageName acts as a format string, so a {0} in it takes the region prefix.
		m_pageName = string.Format(m_pageName, LANNEVAN.Localization.LocalizationManager.regionPrefix);
		if (LANNEVAN.Localization.LocalizationManager.regionPrefix.ToLower() == "en")
		{
			if (m_pageName.Contains("PP.html"))
				m_pageName = "pp.htm";
			else if (m_pageName.Contains("EULA.html"))
				m_pageName = "eula.htm";
		}

		_localPath = Application.persistentDataPath + "/" + m_pageName;
		Debug.Log("Loading webpage: " + _localPath);


		if (!File.Exists(_localPath))
		{
			string path = Application.streamingAssetsPath + "/" + m_pageName;
			StartCoroutine("GetFile", path);
		}
	}

	IEnumerator RefreshPage()
	{
		// The remote file uses the same page name under m_remoteURL.
		WWW request = new WWW(m_remoteURL + "/" + m_pageName);
		yield return request;
		
		if(!string.IsNullOrEmpty(request.error))
		{
			Debug.Log("Error loading URL: " + request.error);
			PageUpdated(false);
		}
		else if(!string.IsNullOrEmpty(request.text))
		{
			try
			{
				File.WriteAllBytes(_localPath, request.bytes);
				PageUpdated(true);
			}
			catch(Exception e)
			{
				Debug.Log (e.ToString());
				PageUpdated(false);
			}
		}
		else
		{
			PageUpdated (false);
		}
	}

	IEnumerator GetFile(string path)
	{
		WWW www = new WWW(path);
		yield return www;
	
		if(!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("File " + path + " could not be retreieved!");
		}
		else
		{
			try 
			{
				Debug.Log("File " + path + " retrieved.");

				File.WriteAllBytes(_localPath, www.bytes);

				if(File.Exists(_localPath))
				{
					Debug.Log("File written to " + _localPath);
				}
				else
				{
					Debug.Log("File could not be written to " + _localPath + "!");
				}
			}
			catch(Exception e)
			{
				Debug.Log(e.ToString());
			}
		}

		StartCoroutine("RefreshPage");
	}	

	private void PageUpdated(bool success)
	{
		// Downloads finishing after CloseView, or started only from Awake, open nothing.
		if (!_bShow)
		{
			return;
		}
		
		if (_webViewObject == null && m_webViewFactory != null)
		{
			_webViewObject = m_webViewFactory.CreateWebViewObject();
			// Margins are 18.3% of pixel width and 22.8% and 13% of pixel height; a 1920×1080 view
			// gives 351, 246, 351 and 140.
			_webViewObject.SetMargins((int)(Camera.main.pixelWidth * .183f), (int)(Camera.main.pixelHeight * .228f), (int)(Camera.main.pixelWidth * .183f), (int)(Camera.main.pixelHeight * .13f));

			_webViewObject.SetVisibility(true);
			
			// The success flag is not consulted; whatever local copy exists is shown, otherwise
			// the error page.
			if(File.Exists(_localPath))
			{
				Debug.Log("Load file");
				_webViewObject.LoadURL("file://" + _localPath);
			}
			else
			{
				Debug.Log("Load failed");
				_webViewObject.LoadURL("file:///android_asset/error.htm");
			}
		}
	}
	
	public void RequestView()
	{
		_bShow = true;
		StartCoroutine("RefreshPage");
	}
	
	public void CloseView()
	{
		_bShow = false;
		
		if (_webViewObject)
		{
			_webViewObject.Destroy();
		}
		_webViewObject = null;
	}
}
