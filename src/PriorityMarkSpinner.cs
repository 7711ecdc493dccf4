/*
 * Spins the object about its local Y axis each frame once enabled; EnableSpin first tweens it by
 * m_moveDistance and rescales it by the change in camera distance, then turns spinning on after
 * m_spinDelayTime.
 */
using UnityEngine;

public class PriorityMarkSpinner : MonoBehaviour 
{
	public bool m_enabled;
	public Vector3 m_moveDistance;
	public float m_spinSpeed = 1.0f;
	public float m_moveTime = 0.1f;
	public float m_spinDelayTime = 0.1f;
	
	private void Update()
	{
		if (m_enabled)
		{
			Vector3 newRotation = transform.localRotation.eulerAngles;
			
			// One full turn per second times m_spinSpeed, scaled by frame time.
			newRotation.y += 360 * Time.deltaTime * m_spinSpeed;
			
			transform.localRotation = Quaternion.Euler(newRotation);
		}
	}
	
	public void EnableSpin()
	{
		if (m_enabled)
		{
			return;
		}
		
		Vector3 oldPosition = transform.position;
		
		LeanTween.move(gameObject, transform.position + m_moveDistance, m_moveTime);
		
		Vector3 cameraPosition = Camera.main.transform.position;
		// The tween has not moved the object yet, so the new distance is measured from its target.
		float fPercentDiff = Vector3.Distance(transform.position + m_moveDistance, cameraPosition) / Vector3.Distance(oldPosition, cameraPosition);
		
		// Example: moving from 10 to 12 units from the camera scales by 1.2, keeping on-screen
		// size about the same under a perspective camera.
		LeanTween.scale(gameObject, transform.localScale * fPercentDiff, m_moveTime);
		
		LeanTween.delayedCall(m_spinDelayTime, () => 
			{
				m_enabled = true;
			}
		);
	}
}
