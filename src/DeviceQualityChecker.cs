/*
 * Destroys its GameObject when the device quality, worked out on demand, ranks below the required
 * minimum.
 */
using UnityEngine;

public class DeviceQualityChecker : MonoBehaviour
{
	public DeviceQualityEnum m_minRequiredQuality = DeviceQualityEnum.MID;

	private void Start()
	{		
		if(DeviceQuality.quality == DeviceQualityEnum.NONE)
			DeviceQuality.init();

		if(DeviceQuality.quality < m_minRequiredQuality)
		{
			Destroy(gameObject);
		}
	}
}
