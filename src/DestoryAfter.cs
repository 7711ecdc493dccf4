/*
 * Schedules an empty LeanTween delayed call m_time seconds after Start.
 */
using UnityEngine;

public class DestoryAfter : MonoBehaviour 
{
	public float m_time = 2.0f;

	void Start () 
	{
		LeanTween.delayedCall(m_time, delegate() {
		});
	}//..	Start
}//..	END DestoryAfter
