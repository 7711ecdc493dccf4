/*
 * On Start, places the object at a point given as fractions of the screen, m_z world units from
 * the camera; 0.5, 0.5 is the screen center.
 */
using UnityEngine;

public class MoveToScreenPointOnStart : MonoBehaviour 
{
	public Camera m_camera;
	public float m_xPercentage = 0.5f;
	public float m_yPercentage = 0.5f;
	public float m_z = 1.0f;

	void Start () 
	{
		transform.position = m_camera.ScreenToWorldPoint(new Vector3( Screen.width * m_xPercentage, Screen.height * m_yPercentage, m_z));
	}
}
