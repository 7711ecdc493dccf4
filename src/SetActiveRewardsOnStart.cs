using UnityEngine;

/// <summary>
/// Publishes this scene's reward list to GlobalSettings on Start.
/// </summary>
public class SetActiveRewardsOnStart : MonoBehaviour {

	public RescueRewards[] m_rewards;

	// Use this for initialization
	private void Start () {
		GlobalSettings.activeRewards = m_rewards;
	}

}
