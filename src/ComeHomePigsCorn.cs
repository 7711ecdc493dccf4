/*
 * On a click, plays the sequence only while the claw animator's Idle bool is true, then disables
 * its collider and itself so it fires once.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ComeHomePigsCorn : MonoBehaviour
{

	public Animator m_clawAnimator;
	public PlayAndComplete m_playAndComplete;

	void OnMouseDown()
	{
		if(m_clawAnimator.GetBool("Idle"))
		{
			m_playAndComplete.Play();

			Collider col = GetComponent<Collider>();

			if(col != null)
			{
				col.enabled = false;
			}

			enabled = false;
		}
	}

}
