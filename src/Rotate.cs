using UnityEngine;

/// <summary>
/// Spins the object by m_rotation degrees per second on each axis.
/// </summary>
public class Rotate : MonoBehaviour 
{
	public Vector3 m_rotation;

	// Update is called once per frame
	private void Update () 
	{
		// Adds to the Euler angles each frame, so the speed does not depend on frame rate.
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + (m_rotation * Time.deltaTime));
	}
}
