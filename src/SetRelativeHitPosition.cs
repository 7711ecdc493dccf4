/*
 * Every LateUpdate, in edit mode too, sets the global shader vector _HitPosition to this position
 * plus m_offset and draws a yellow gizmo there.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetRelativeHitPosition : MonoBehaviour 
{
	public Vector3 m_offset;

	void LateUpdate()
	{
		Shader.SetGlobalVector("_HitPosition", new Vector4(transform.position.x + m_offset.x, transform.position.y + m_offset.y, transform.position.z + m_offset.z));
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position + m_offset, 0.01f);
	}
}
