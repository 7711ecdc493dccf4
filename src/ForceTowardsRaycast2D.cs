/*
 * Each physics step, casts a ray from the camera through the first touch and pushes the 2D body
 * toward the hit point with constant strength.
 */
using UnityEngine;
using com.bravavel;
using com.bravavel.util;

public class ForceTowardsRaycast2D : MonoBehaviour
{
	public float m_force = 2.0f;

	public Camera m_camera;
	public LayerMask m_layerMask;
	public Rigidbody2D m_rigidbody;

	private RaycastHit _hit;
	private Ray _ray;

	/// <summary>
	/// Sentinel for no touch; GetInputPosition returns it when touchCount is zero.
	/// </summary>
	private Vector2 _noInputVector = new Vector2(float.MinValue, float.MinValue);

	private void FixedUpdate()
	{
		Vector2 inputPos = GetInputPosition();
		if(inputPos != _noInputVector)
		{
			_ray = m_camera.ScreenPointToRay(inputPos);
			// This is the 3D physics raycast, so only 3D colliders in m_layerMask are hit.
			if(Physics.Raycast(_ray, out _hit, float.MaxValue, m_layerMask))
			{
				// The Vector3 difference converts to Vector2 by dropping z, so only the x/y
				// direction steers the push.
				Vector2 differenceVector = _hit.point - m_rigidbody.transform.position;
				m_rigidbody.AddForce(differenceVector.normalized * m_force * Time.deltaTime, ForceMode2D.Force);
			}
		}
	}

	private Vector2 GetInputPosition()
	{
		Vector2 pos;
		if(Input.touchCount > 0)
		{
			pos = Input.GetTouch(0).position;
		}
		else
		{
			pos = _noInputVector;
		}
		return pos;
	}
}
