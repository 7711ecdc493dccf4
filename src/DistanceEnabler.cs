/*
 * Keeps the listed objects inactive until the target gets within m_dist of them. It then turns
 * them on, and off again once the target is farther away. Objects move from an approach list to a
 * visible list and then out. Only the front of each list is checked, so objects are handled in
 * array order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DistanceEnabler : MonoBehaviour
{
	// **************************************************************************************************************** \\
	#region Public Variables

	public GameObject[] m_objects;
	public float m_dist;
	public GameObject m_target;
	
	#endregion
	// **************************************************************************************************************** \\
	#region Private Variables

	protected List<GameObject> m_approachList;
	protected List<GameObject> m_visibleList;
	protected Transform m_targetTrans;

	#endregion
	// **************************************************************************************************************** \\
	#region Unity Functions

	void Awake() {
		m_approachList = m_objects.ToList();
		m_visibleList = new List<GameObject>();
		m_targetTrans = m_target.transform;
		// Squared once so Update can compare against sqrMagnitude with no square root. For
		// example, 10 becomes 100.
		m_dist *= m_dist;
	}

	void Start() {
		for(int i = 0; i < m_approachList.Count; i++) {
			m_approachList[i].SetActive(false);
		}
	}

	void Update() {
		GameObject go;
		// Stops at the first object still out of range, so later objects wait even if the target
		// is already near them.
		while(m_approachList.Count > 0) {
			go = m_approachList[0];
			if((go.transform.position - m_targetTrans.position).sqrMagnitude < m_dist) {
				m_approachList.RemoveAt(0);
				m_visibleList.Add(go);
				go.SetActive(true);
			} else {
				break;
			}
		}

		while(m_visibleList.Count > 0) {
			go = m_visibleList[0];
			// Leaving works the same way: an object still in range holds back every object after
			// it.
			if((go.transform.position - m_targetTrans.position).sqrMagnitude > m_dist) {
				m_visibleList.RemoveAt(0);
				go.SetActive(false);
			} else {
				if(m_visibleList.Count == 0 && m_approachList.Count == 0) {
					Destroy(this);
				}
				break;
			}
		}
	}
	
	#endregion
	// **************************************************************************************************************** \\
}
