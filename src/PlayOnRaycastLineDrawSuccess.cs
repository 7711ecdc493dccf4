using UnityEngine;
using com.bravavel.util;

/// <summary>
/// Monitors the specified RaycastLineDraw, and calls its PlayAndComplete's
/// play method when the line has been drawn.
/// </summary>
public class PlayOnRaycastLineDrawSuccess : MonoBehaviour 
{
	public RaycastLineDraw m_lineDraw;
	public PlayAndComplete m_playAndComplete;
	
	private Disposer _disposer;
	
	void Awake()
	{
		this._disposer = gameObject.AddComponent<Disposer>();
		// The Disposer added here owns the connection and holds it for this object's lifetime.
		this._disposer.connect(m_lineDraw.lineDrawSuccessSignal, m_playAndComplete.Play);
	}
}
