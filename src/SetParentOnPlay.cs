/*
 * Reparents this object under m_parent and completes at once within Play.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class SetParentOnPlay : PlayAndComplete
{
	public Transform m_parent;

	public override void Play()
	{
		transform.parent = m_parent;
		Complete();
	}
}
