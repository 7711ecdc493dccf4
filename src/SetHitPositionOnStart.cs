/*
 * On Start, sets the global shader vector _HitPosition to m_value, with w set to zero.
 */
using UnityEngine;

public class SetHitPositionOnStart : MonoBehaviour 
{
	public Vector3 m_value = new Vector3(float.MinValue,float.MinValue,float.MinValue);

	void Start()
	{
		Shader.SetGlobalVector("_HitPosition", new Vector4(m_value.x, m_value.y, m_value.z));
	}
}
