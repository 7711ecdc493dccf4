/*
 * While locked, forces the local rotation to m_rotation in LateUpdate. Start locks and applies it
 * at once, Unlock releases it, and SetRotation locks again with a new angle.
 */
using UnityEngine;

public class LockTransformRotation : MonoBehaviour
{
	public Vector3 m_rotation;

	private bool _locked;

	private void Start()
	{
		_locked = true;
		LateUpdate();
	}

	public void Unlock()
	{
		_locked = false;
	}

	public void SetRotation(Vector3 rot)
	{
		_locked = true;
		m_rotation = rot;
	}

	private void LateUpdate()
	{
		if(_locked)
		{
			transform.localEulerAngles = m_rotation;
		}
	}
}
