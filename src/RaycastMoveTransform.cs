/*
 * Each frame the first touch is cast as a ray from m_camera, and m_target is placed where it hits
 * m_layerMask geometry; misses leave the target where it was.
 */
using UnityEngine;

public class RaycastMoveTransform : MonoBehaviour
{
	public Camera m_camera;
	public LayerMask m_layerMask;
	
	public Transform m_target;
	
	private Vector2 _lastInputPosition = new Vector2(float.MinValue, float.MinValue);
	private RaycastHit _hit;
	private Ray _ray;

	private void Update()
	{
		Vector2 inputPosition = GetInputPosition();
		
		if (inputPosition != _lastInputPosition)
		{
			_lastInputPosition = inputPosition;
			
			_ray = m_camera.ScreenPointToRay(inputPosition);
			
			if (Physics.Raycast(_ray, out _hit, float.MaxValue, m_layerMask))
			{
				m_target.position = _hit.point;
			}
		}
	}
	
	private Vector2 GetInputPosition()
	{
		if (Input.touchCount > 0)
		{
			return Input.GetTouch(0).position;
		}
		else
		{
			// Without a touch this returns the last position, so Update sees no change and skips
			// the raycast; the initial marker makes the first touch always count.
			return _lastInputPosition;
		}
	}
}
