/// <summary>
/// Device quality levels, from lowest to highest; DeviceQualityChecker compares them with &lt;.
/// </summary>
public enum DeviceQualityEnum
{
	NONE,
	LOW,
	MID,
	HIGH,
}
