/*
 * Keeps a local copy of a named page in persistent storage. UpdatePage first seeds that copy from
 * StreamingAssets when none exists, then downloads remoteURL/pageName over it. The result reaches
 * this object and its ancestors as an OnPageUpdated message with a success flag.
 */
using System;
using System.IO;
using System.Collections;

using UnityEngine;

public class PageUpdater : MonoBehaviour {
	
	public string pageName;
	public string remoteURL;
	
	private string localPath;
	
	#region Public Properties
	
	public string LocalPath {
		get {
			// Built once on first read, so changing pageName afterwards leaves the path unchanged.
			if (String.IsNullOrEmpty(localPath)) {
				localPath = Application.persistentDataPath + "/" + pageName;
			}
			return localPath;
		}
	}
	#endregion
	
	#region Coroutines
	
	IEnumerator RefreshPage() {
		WWW request = new WWW( remoteURL + "/" + pageName);
		yield return request;
		// A network error and an empty body both report false, and neither one overwrites the
		// existing local file.
		if(!String.IsNullOrEmpty(request.error)) 
		{
			Debug.Log("Error loading URL: " + request.error);
			PageUpdated(false);
		}
		else if(!String.IsNullOrEmpty(request.text)) 
		{
			try {
				File.WriteAllBytes(LocalPath, request.bytes);
				PageUpdated(true);
			} catch(Exception e) {
				Debug.Log(e.ToString());
				PageUpdated(false);
			}
		}
		else 
		{
			PageUpdated(false);
		}
	}
	
	void CopyDefaultPage() {
		if(!File.Exists(LocalPath)) {
			string path = Application.streamingAssetsPath + "/" + pageName;
			// Coroutines are started by name, so GetFile and RefreshPage can be stopped only
			// through StopCoroutine with the same string.
			StartCoroutine("GetFile", path);
		} else {
			StartCoroutine("RefreshPage");
		}
	}
	
	IEnumerator GetFile( String path ) {
		WWW www = new WWW( path );
		yield return www;
		if(!String.IsNullOrEmpty(www.error)) 
		{
			Debug.Log("File " + path + " could not be retreieved!");
		}
		else 
		{
			try {
				Debug.Log("File " + path + " retrieved.");
				File.WriteAllBytes(LocalPath, www.bytes);
				if(File.Exists(LocalPath)) {
					Debug.Log("File written to " + LocalPath);
				} else {
					Debug.Log("File could not be written to " + LocalPath + "!");
				}
			} catch(Exception e) {
				Debug.Log(e.ToString());
			}
		}
		// The download runs whether or not the seed copy succeeded.
		StartCoroutine("RefreshPage");
	}
	
	#endregion
	
	public void PageUpdated( bool success ) {
		// DontRequireReceiver means no error is raised when nothing handles OnPageUpdated.
		SendMessageUpwards("OnPageUpdated", success, SendMessageOptions.DontRequireReceiver);
	}
	
	public void UpdatePage() {
		CopyDefaultPage();
	}
}
