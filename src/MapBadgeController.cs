/*
 * Shows a badge by moving it into the grid container and resetting its scale and rotation; HideAll
 * moves every badge back to the default container. The enum value indexes m_badges.
 */
using UnityEngine;

public class MapBadgeController : MonoBehaviour
{
	public GameObject[] m_badges;
	public GameObject m_badgeGridContainer;
	public GameObject m_defaultBadgeContainer;

	public void HideAll()
	{
		for(int i=0; i<m_badges.Length; ++i)
		{
			// With false, the badge keeps its local values, so moving it between containers
			// changes its on-screen placement.
			m_badges[i].transform.SetParent(m_defaultBadgeContainer.transform, false);
		}
	}

	public void ShowBadge(MapBadgeEnum badge, int position)
	{
		Transform badgeTrans = m_badges[(int)badge].transform;
		RectTransform badgeRect = badgeTrans.gameObject.GetComponent<RectTransform>();

		// Reparented before the reset, so scale and rotation are set relative to the grid
		// container.
		badgeTrans.SetParent(m_badgeGridContainer.transform, false);
		badgeRect.localScale = Vector3.one;
		badgeRect.localRotation = Quaternion.identity;
		badgeTrans.localScale = Vector3.one;
	}
}
