/*
 * Rates the device LOW or HIGH from graphics memory and sets Unity's quality level, only on the
 * first init call per run. The component removes itself right after Awake.
 */
using UnityEngine;

public class DeviceQuality : MonoBehaviour
{
	private static bool _init = false;
	
	private static DeviceQualityEnum _quality = DeviceQualityEnum.NONE;
	public static DeviceQualityEnum quality { get { return _quality; } }

	public DeviceQualityEnum m_editorCustomSet = DeviceQualityEnum.HIGH;

	private void Awake()
	{
		init();

		Destroy (this);
	}

	public static void init()
	{
		if (_init)
			return;

		_init = true;

		// Under 256 MB gives LOW and level 0, anything else HIGH and level 2. MID and level 1 are
		// never reached from here.
		if (SystemInfo.graphicsMemorySize < 256)
			_quality = DeviceQualityEnum.LOW;
		else
			_quality = DeviceQualityEnum.HIGH;


		if (_quality == DeviceQualityEnum.LOW)
		{
			QualitySettings.SetQualityLevel(0);
		}
		else if (_quality == DeviceQualityEnum.MID)
		{
			QualitySettings.SetQualityLevel (1);
		}
		else
		{
			QualitySettings.SetQualityLevel (2);
		}
	}
}
