using UnityEngine;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class DisableCulling : MonoBehaviour 
{
	// huge bounds so that an offscreen skinned mesh is never culled by the frustum
	const float BOUNDS = 500.0f;
	
	public Camera m_camera;
	
	void Awake()
	{
		// A 500-unit box centred halfway between the near and far planes; near 0.3 and far 1000
		// put it 499.85 units ahead.
		float dist = (m_camera.farClipPlane-m_camera.nearClipPlane)*0.5f;
		Vector3 center = m_camera.transform.position + m_camera.transform.forward*dist;
		GetComponent<SkinnedMeshRenderer>().sharedMesh.bounds = new Bounds(center, new Vector3(BOUNDS, BOUNDS, BOUNDS));
	}
}
