/*
 * Activates m_target when the enter emitter fires and deactivates it when the exit emitter fires,
 * for any collider. Both connections are held by the Disposer added in Awake.
 */
using UnityEngine;
using com.bravavel.util;

public class SetGameObjectActiveOnTriggerSignal : MonoBehaviour
{
	public GameObject m_target;
	public OnTriggerEnterEmitSignal m_enterEmitter;
	public OnTriggerExitEmitSignal m_exitEmitter;
	
	protected Disposer _disposer;

	void Awake()
	{
		this._disposer = this.gameObject.AddComponent<Disposer>();
		this._disposer.connect<Collider>(m_enterEmitter.OnTriggerSignal,Enable);
		this._disposer.connect<Collider>(m_exitEmitter.OnTriggerSignal,Disable);
	}
	
	public void Enable (Collider c)
	{
		this.m_target.SetActive(true);
	}
	
	public void Disable (Collider c)
	{
		this.m_target.SetActive(false);
	}
}
