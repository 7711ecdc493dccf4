/*
 * On Start, spawns the prefab for the pup stored at m_globalPupIndex in GlobalSettings.activePups
 * under this transform with zero local position and rotation, aims its LookAtTransform at the
 * camera and hides the placeholder; when there is no pup at that index it hides the particle
 * system instead.
 */
using UnityEngine;

public class PupModelSelector : MonoBehaviour {
	private GameObject _currentPup;
	
	public GameObject[] m_pupPrefabs;
	public GameObject m_placeHolderPup;

	public Transform m_camera;

	public ParticleSystem m_particleSystem;
	
	public int m_globalPupIndex;
	
	public Pup? CurrentPup { get; private set; }
	
	void Start() {
		if (m_camera == null) {
			m_camera = Camera.main.transform;
		}
		if (m_placeHolderPup != null)
		{
			m_placeHolderPup.SetActive(false);
		}
		// With two active pups, index 2 takes the else branch.
		if (GlobalSettings.activePups.Length > m_globalPupIndex) {
			if (_currentPup != null) {
				Destroy (_currentPup);
			}
			CurrentPup = GlobalSettings.activePups[m_globalPupIndex];
			_currentPup = Instantiate(m_pupPrefabs[(int)GlobalSettings.activePups[m_globalPupIndex]]);
			_currentPup.transform.parent = transform;
			_currentPup.transform.localPosition = Vector3.zero;
			_currentPup.transform.localRotation = Quaternion.identity;

			if(m_camera != null && _currentPup != null && _currentPup.GetComponentInChildren<LookAtTransform>() != null)
			{
				LookAtTransform lookAt = _currentPup.GetComponentInChildren<LookAtTransform>();
				// The Target setter also enables the LookAtTransform again.
				lookAt.Target = m_camera;
			}



		} else {
			CurrentPup = null;
			m_particleSystem.gameObject.SetActive(false);
		}
	}
}
