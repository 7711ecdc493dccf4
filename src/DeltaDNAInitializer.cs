using UnityEngine;

public class DeltaDNAInitializer : MonoBehaviour {
	
	public static bool initialized = false;
	
	void Start () 
	{	
		// Using the singleton pattern
		if (!initialized)
		{
			DeltaDNA.SDK.Instance.Settings.DebugMode = true;
			DeltaDNA.SDK.Instance.ClientVersion = TelteRex.VERSION_VALUE;
			// Reads keys set by TelteRex.ReadSerialFile, so that must run first.
			DeltaDNA.SDK.Instance.StartSDK(TelteRex.DELTADNA_KEY_DEV,
		                               TelteRex.DELTADNA_URL_COLLECT,
		                               TelteRex.DELTADNA_URL_ENGAGE,
		                               DeltaDNA.SDK.AUTO_GENERATED_USER_ID);
		}
		initialized = true;
	}
}
