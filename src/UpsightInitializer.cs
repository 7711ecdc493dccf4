/*
 * Starts the Upsight SDK once, using credentials TelteRex loaded, and sends app-open and content
 * requests at launch and on each resume. It also records the badge count from successful badge
 * requests.
 */
using UnityEngine;

public class UpsightInitializer : MonoBehaviour {
	
	/// <summary>
	/// The flag is static, so once any instance has run Init, later calls on any instance do
	/// nothing.
	/// </summary>
	public static bool initialized = false;
	/// <summary>
	/// This stays -1 until the first badge event arrives.
	/// </summary>
	private int _moreGamesBadgeCount = -1;
	
	public void Init()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		
		Upsight.init(TelteRex.PLAYHAVEN_PHONE_TOKEN, 
		             TelteRex.PLAYHAVEN_PHONE_SECRET, 
		             TelteRex.PLAYHAVEN_PHONE_GAME_ID);
		
		Upsight.requestAppOpen();
		Upsight.sendContentRequest("app_start", true, true);
		
		UpsightManager.badgeCountRequestSucceededEvent += (int badgeCount) =>
		{
			_moreGamesBadgeCount = badgeCount;
			Debug.Log("metadata request contained a badge with count: " + _moreGamesBadgeCount);
		};
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// A false pauseStatus means the app is resuming.
		if (!pauseStatus)
		{
			Upsight.requestAppOpen();
			Upsight.sendContentRequest("app_resume", true, true);
		}
	}
}
