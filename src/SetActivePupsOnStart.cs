/*
 * Publishes this component's pup list as GlobalSettings.activePups when Start runs.
 */
using UnityEngine;

public class SetActivePupsOnStart : MonoBehaviour {

	public Pup[] m_pups;

	private void Start () {
		GlobalSettings.activePups = m_pups;
	}
}
