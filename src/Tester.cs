/*
 * Every frame pins m_viewPortObject's anchors over m_worldObject as seen by the main camera.
 */
using UnityEngine;

public class Tester : MonoBehaviour
{
	public RectTransform m_viewPortObject;
	public GameObject m_worldObject;
	
	private void Update()
	{
		SpaceTransform.WorldToViewport(m_viewPortObject, m_worldObject);
	}
}
