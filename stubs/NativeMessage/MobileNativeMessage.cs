// Stand-in for the native-plugin MobileNativeMessage pop-up (an OS alert with OK; not available
// here): making one logs its title and message with Debug.Log.
using UnityEngine;

public class MobileNativeMessage
{
	public MobileNativeMessage(string title, string message)
	{
		Debug.Log("MobileNativeMessage: " + title + ": " + message);
	}
}
