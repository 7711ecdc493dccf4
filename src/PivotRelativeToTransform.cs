using UnityEngine;

/// <summary>
/// Each frame places m_target m_distance away from m_pivot, along the direction from m_relative to
/// m_pivot, and draws that direction as a red debug ray.
/// </summary>
public class PivotRelativeToTransform : MonoBehaviour
{
	public Transform m_relative;
	public Transform m_pivot;
	public Transform m_target;
	public float m_distance = 0.1f;

	void Update()
	{
		Vector3 pivotRef = m_pivot.position - m_relative.position;
		Debug.DrawRay(m_pivot.position, pivotRef.normalized, Color.red);
		m_target.position =  m_pivot.position + (pivotRef.normalized * m_distance);
	}
}
