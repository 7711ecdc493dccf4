/*
 * Moves a Rigidbody object along its enabled axes at a fixed speed in the direction the device is
 * tilted, clamped to the box between m_minimumValues and m_maximumValues. Each FixedUpdate first
 * clamps the current local position. It then reduces the accelerometer to -1, 0 or 1 per axis,
 * passes one axis to every listed Animator as a float, and moves the body with MovePosition. X and
 * Y tilt are inverted when the device lies flat after last being held in LandscapeRight.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class TiltMove : MonoBehaviour
{
	public bool m_moveX = true;
	public bool m_moveY = false;
	public bool m_moveZ = false;
	public float m_speed = 1.0f;
	public float m_deadZone = 0.05f;
	
	public Vector3 m_minimumValues;
	public Vector3 m_maximumValues;

	public string m_parameter = "tilt";
	public Animator[] m_animators;
	public Axis m_animatorAxis;
	
	/// <summary>
	/// Public but hidden in the Inspector; overwritten by every GetTiltInput call.
	/// </summary>
	[HideInInspector]
	public Vector3 m_currentTiltInput;
	
	private Rigidbody _rigidbody;
	/// <summary>
	/// _lastOrientation holds the current reported orientation and _prevOrientation the one before
	/// its latest change; both start from the value in Awake.
	/// </summary>
	private DeviceOrientation _lastOrientation;
	private DeviceOrientation _prevOrientation;
	
	public virtual void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
		_lastOrientation = _prevOrientation = Input.deviceOrientation;
	}
	
	public virtual void FixedUpdate()
	{
		// Pulls any enabled axis that lies outside the box back inside before moving.
		ClampPosition();
		Vector3 tiltInput = GetTiltInput();
		
		// Every animator gets the same component, chosen by m_animatorAxis; any value other than X
		// or Y sends z.
		foreach(Animator a in m_animators)
		{
			if(m_animatorAxis == Axis.X)
				a.SetFloat(m_parameter, tiltInput.x);
			else if(m_animatorAxis == Axis.Y)
				a.SetFloat(m_parameter, tiltInput.y);
			else
				a.SetFloat(m_parameter, tiltInput.z);
		}
		
		// With no tilt the body is left alone, though the animators still receive 0.
		if(tiltInput != Vector3.zero)
		{
			float xPos = transform.localPosition.x;
			float yPos = transform.localPosition.y;
			float zPos = transform.localPosition.z;
			
			if(m_moveX)
			{
				// Speed does not depend on tilt strength: with m_speed 2 and a 0.02 s fixed step,
				// each step moves 0.04 units.
				xPos += m_speed * tiltInput.x * Time.deltaTime;
				xPos = Mathf.Clamp(xPos, m_minimumValues.x, m_maximumValues.x);
			}
			
			if(m_moveY)
			{
				yPos += m_speed * tiltInput.y * Time.deltaTime;
				yPos = Mathf.Clamp(yPos, m_minimumValues.y, m_maximumValues.y);
			}
			
			if(m_moveZ)
			{
				zPos += m_speed * tiltInput.z * Time.deltaTime;
				zPos = Mathf.Clamp(zPos, m_minimumValues.z, m_maximumValues.z);
			}
			
			_rigidbody.MovePosition(new Vector3(xPos, yPos, zPos));
		}
	}
	
	private Vector3 GetTiltInput() 
	{	
		float x = Input.acceleration.x;
		float y = Input.acceleration.y;
		float z = Input.acceleration.z;

		// Outside the dead zone the axis snaps to ±1. With m_deadZone 0.05, a reading of 0.3 gives
		// 1, -0.3 gives -1 and -0.04 gives 0.
		if(x > m_deadZone || x < -m_deadZone)
		{
			if(x > 0.0f)
				x = 1.0f;
			else if(x < 0.0f)
				x = -1.0f;
		}
		else
		{
			x = 0.0f;
		}
		
		if(y > m_deadZone || y < -m_deadZone)
		{
			if(y > 0.0f)
				y = 1.0f;
			else if(y < 0.0f)
				y = -1.0f;
		}
		else
		{
			y = 0.0f;
		}
		
		if(z > m_deadZone || z < -m_deadZone)
		{
			if(z > 0.0f)
				z = 1.0f;
			else if(z < 0.0f)
				z = -1.0f;
		}
		else
		{
			z = 0.0f;
		}
		
		m_currentTiltInput = new Vector3(x, y, z);
		
		// Updates only on a change, so _prevOrientation keeps the orientation the device was in
		// before it lay flat.
		if(Input.deviceOrientation != _lastOrientation)
		{
			_prevOrientation = _lastOrientation;
			_lastOrientation = Input.deviceOrientation;

		}
		switch(_lastOrientation)
		{
		// Only x and y are inverted, and only when flat after LandscapeRight; z and every other
		// orientation pass through unchanged.
		case DeviceOrientation.FaceUp:
		case DeviceOrientation.FaceDown:
			if(_prevOrientation == DeviceOrientation.LandscapeRight)
			{
				m_currentTiltInput.x *= -1.0f;
				m_currentTiltInput.y *= -1.0f;
			}
			break;
		}
		
		return m_currentTiltInput;
	}
	
	/// <summary>
	/// Only enabled axes are clamped, and the code writes localPosition directly rather than going
	/// through the Rigidbody.
	/// </summary>
	private void ClampPosition()
	{
		if(m_moveX)
		{			
			if(transform.localPosition.x > m_maximumValues.x)
			{
				transform.localPosition = new Vector3(m_maximumValues.x, 
				                          transform.localPosition.y,
				                          transform.localPosition.z);
			}
			else if(transform.localPosition.x < m_minimumValues.x)
			{
				transform.localPosition = new Vector3(m_minimumValues.x, 
				                                      transform.localPosition.y,
				                                      transform.localPosition.z);
			}                 
		}
		
		if(m_moveY)
		{
			if(transform.localPosition.y > m_maximumValues.y)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, 
				                                      m_maximumValues.y,
				                                      transform.localPosition.z);
			}
			else if(transform.localPosition.y < m_minimumValues.y)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, 
				                                      m_minimumValues.y,
				                                      transform.localPosition.z);
			}                   
		}
		
		if(m_moveZ)
		{
			if(transform.localPosition.z > m_maximumValues.z)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, 
				                                      transform.localPosition.y,
				                                      m_maximumValues.z);
			}
			else if(transform.localPosition.z < m_minimumValues.z)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, 
				                                      transform.localPosition.y,
				                                      m_minimumValues.z);
			}                 
		}
		
	}
}
