// Stand-in for the Omniture (Adobe SiteCatalyst) analytics plug-in (not available here): actions
// are accepted and recorded in Omniture.Tracked. Namespace Utility, which S2OmnitureTracker imports.
using System.Collections.Generic;

namespace Utility
{
	public static class Omniture
	{
		/// Each tracked action with a copy of its data.
		public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Tracked = new List<KeyValuePair<string, Dictionary<string, string>>>();

		public static void TrackAction(string action, Dictionary<string, string> data)
		{
			Tracked.Add(new KeyValuePair<string, Dictionary<string, string>>(action, new Dictionary<string, string>(data)));
		}
	}
}
