// Stand-in for the MobileAppTracking (MAT) attribution plug-in (not available here): calls are
// accepted and recorded in MATBinding.Sent.
using System.Collections.Generic;

public static class MATBinding
{
	/// What the game sent, one line a call, e.g. "MeasureSession".
	public static readonly List<string> Sent = new List<string>();

	public static void Init(string advertiserId, string conversionKey) { Sent.Add("Init " + advertiserId); }
	public static void SetPackageName(string packageName) { Sent.Add("SetPackageName " + packageName); }
	public static void SetAppName(string appName) { Sent.Add("SetAppName " + appName); }
	public static void MeasureSession() { Sent.Add("MeasureSession"); }
}
