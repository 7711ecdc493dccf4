using UnityEngine;
using com.bravavel.util;

/// <summary>
/// calls the Play method of its PlayAndComplete when its RaycastLineDraw
/// emits its failure signal.
/// </summary>
public class PlayOnRaycastLineDrawFailure : MonoBehaviour 
{
	public RaycastLineDraw m_lineDraw;
	public PlayAndComplete m_playAndComplete;

	private Disposer _disposer;

	void Awake()
	{
		this._disposer = gameObject.AddComponent<Disposer>();
		// The target's Play is bound here, so both references must be set before Awake.
		this._disposer.connect(m_lineDraw.lineDrawFailureSignal, m_playAndComplete.Play);
	}
}
