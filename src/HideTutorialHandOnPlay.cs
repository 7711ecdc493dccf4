/*
 * When played, hides the target tutorial hand and completes at once.
 */
using UnityEngine;

public class HideTutorialHandOnPlay : PlayAndComplete {

	public TutorialHand m_target; 

	public override void Play() {
		m_target.Hide(false);
		Complete();
	}
}
