/*
 * The first collider tagged Player to enter makes the linked character squawk, and then this
 * object is destroyed.
 */
using UnityEngine;

public class ChickalettaHumorousMomentTrigger : MonoBehaviour {
	public ChickalettaController m_chickaletta;

	void OnTriggerEnter( Collider other ) {
		if ( other.tag == "Player" ) {
			m_chickaletta.Squawk();
			Destroy( this.gameObject );
		}
	}
}
