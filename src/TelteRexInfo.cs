/*
 * Holds per-build settings as serialized fields in an asset that TelteRex.ReadSerialFile loads and
 * copies field by field. PrintAll writes every field to the log and passes the four credential
 * values through MaskSecret first.
 */
using UnityEngine;

/// <summary>
/// Asset holding per-build store type and service keys, read once into TelteRex's static fields.
/// </summary>
public class TelteRexInfo : ScriptableObject
{
	// here are all the variables we read in
	public string buildStore;
	public string buildType;
	public bool buildInternational;
	public string playhavenToken;
	public string playhavenSecret;
	public string playhavenGameID;
	public string matAdID;
	public string matConversionKey;
	public string matPackageName;
	public string matApplicationName;
	public string deltaDNAKeyDev;
	public string deltaDNAKeyLive;
	public string deltaDNAUrlCollect;
	public string deltaDNAUrlEngage;

	/// <summary>
	/// Logs the fields in declaration order. The Playhaven secret, the MAT conversion key and both
	/// DeltaDNA keys are masked.
	/// </summary>
	public void PrintAll()
	{
		Debug.Log("buildStore: " + this.buildStore);
		Debug.Log("buildType: " + this.buildType);
		Debug.Log("buildInternational: " + this.buildInternational);
		Debug.Log("playhavenToken: " + this.playhavenToken);
		Debug.Log("playhavenSecret: " + MaskSecret(this.playhavenSecret));
		Debug.Log("playhavenGameID: " + this.playhavenGameID);
		Debug.Log("matAdID: " + this.matAdID);
		Debug.Log("matConversionKey: " + MaskSecret(this.matConversionKey));
		Debug.Log("matPackageName: " + this.matPackageName);
		Debug.Log("matApplicationName: " + this.matApplicationName);
		Debug.Log("deltaDNAKeyDev: " + MaskSecret(this.deltaDNAKeyDev));
		Debug.Log("deltaDNAKeyLive: " + MaskSecret(this.deltaDNAKeyLive));
		Debug.Log("deltaDNAUrlCollect: " + this.deltaDNAUrlCollect);
		Debug.Log("deltaDNAUrlEngage: " + this.deltaDNAUrlEngage);
	}

	/// <summary>
	/// Null or empty values are returned unchanged, so the log still shows whether a value is set.
	/// Any other value becomes "****" regardless of length: a 3-character key and a 32-character
	/// key print the same.
	/// </summary>
	private static string MaskSecret(string value)
	{
		return string.IsNullOrEmpty(value) ? value : "****";
	}
}
