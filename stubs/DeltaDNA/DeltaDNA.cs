// Stand-in for the deltaDNA analytics SDK (not available here): the game only configures and
// starts it. Starts are recorded in SDK.Started; no events are sent anywhere.
using System.Collections.Generic;

namespace DeltaDNA
{
	public class Settings
	{
		public bool DebugMode { get; set; }
	}

	public class SDK
	{
		/// The SDK makes up a user id when given this.
		public const string AUTO_GENERATED_USER_ID = null;

		public static readonly SDK Instance = new SDK();

		/// One line a StartSDK call: environment key, collect and engage URLs, user id.
		public static readonly List<string> Started = new List<string>();

		public Settings Settings { get; private set; } = new Settings();
		public string ClientVersion { get; set; }

		public void StartSDK(string envKey, string collectURL, string engageURL, string userID)
		{
			Started.Add(envKey + " " + collectURL + " " + engageURL + " " + (userID ?? "(auto)"));
		}
	}
}
