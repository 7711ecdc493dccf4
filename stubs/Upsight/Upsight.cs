// Stand-in for the Upsight (PlayHaven) Unity plug-in (not available here): ads, cross-promotion and
// analytics. Calls are accepted and recorded in Upsight.Sent; no content is shown and no badge
// count ever arrives.
using System;
using System.Collections.Generic;

public static class Upsight
{
	/// What the game sent, one line a call, e.g. "sendContentRequest hub_screen".
	public static readonly List<string> Sent = new List<string>();

	public static void init(string androidAppToken, string androidAppSecret, string gcmProjectNumber)
	{
		Sent.Add("init " + androidAppToken);
	}

	public static void requestAppOpen()
	{
		Sent.Add("requestAppOpen");
	}

	public static void sendContentRequest(string placementID, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, object> dimensions = null)
	{
		Sent.Add("sendContentRequest " + placementID);
	}
}

public static class UpsightManager
{
	public static event Action<int> badgeCountRequestSucceededEvent;
}
