using UnityEngine;

/// <summary>
/// Points m_lookAtTransform at m_newTarget and completes at once.
/// </summary>
public class SetLookTargetOnPlay : PlayAndComplete {

	public LookAtTransform m_lookAtTransform;
	public Transform m_newTarget;

	public override void Play()
	{
		m_lookAtTransform.Target = m_newTarget;
		Complete();
	}

}
