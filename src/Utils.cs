/// <summary>
/// Helpers for the hand-built JSON in AchievementManager.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Returns "key":"value without the closing quote; the caller adds it, with a comma where
	/// another field follows.
	/// </summary>
	public static string BuildJsonString(string key, string value)
	{
		return "\"" + key + "\":\"" + value;
	}
}
