// Stand-in for unity-webview's WebViewObject (native web view; plug-in not available here). It
// shows nothing: it keeps the page URL, the pixel margins, the visibility and the Init callback,
// and logs each page it is asked to load. Destroy() closes it (destroys its GameObject).
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public delegate void Callback(string message);

	public Callback callback { get; private set; }
	public string url { get; private set; }
	public bool visibility { get; private set; }
	/// Left, top, right, bottom, in pixels.
	public int[] margins { get; private set; }

	public void Init(Callback cb = null)
	{
		callback = cb;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		margins = new int[] { left, top, right, bottom };
	}

	public void SetVisibility(bool v)
	{
		visibility = v;
	}

	public void LoadURL(string url)
	{
		this.url = url;
		Debug.Log("WebViewObject: load " + url);
	}

	public void Destroy()
	{
		visibility = false;
		Object.Destroy(gameObject);
	}
}
