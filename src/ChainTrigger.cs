/*
 * Chains trigger colliders so that entering one link plays its optional effect, enables the next
 * link's collider and emits its own collider, while leaving a link disables its own collider.
 */
using UnityEngine;
using com.bravavel.util;

// used on chain targets that contain a collider

[RequireComponent(typeof(Collider))]
public class ChainTrigger : MonoBehaviour{
	public Signal<Collider> OnTriggerSignal = new Signal<Collider>();
	
	public ChainTrigger m_next;
	public PlayAndComplete m_playOnEnter;
	public PlayAndComplete m_playOnReset;
	
	void OnTriggerEnter(){
		if(m_playOnEnter != null){
			m_playOnEnter.Play();
		}
		if(m_next != null){
			m_next.GetComponent<Collider>().enabled = true;
			OnTriggerSignal.emit(transform.GetComponent<Collider>());
		}
	}
	
	void OnTriggerExit(){
		GetComponent<Collider>().enabled = false;
	}
	
	/// <summary>
	/// Resets the tail first, so reset effects play from the last link back; each deeper link
	/// re-enables itself, its caller then disables it, and only the link ResetChain was called on
	/// keeps an enabled collider.
	/// </summary>
	public void ResetChain(){
		if(m_next != null){
			m_next.ResetChain();
			m_next.GetComponent<Collider>().enabled = false;
		}
		
		if(m_playOnReset != null){
			m_playOnReset.Play();
		}
		
		GetComponent<Collider>().enabled = true;
	}
}
