/*
 * Copies build configuration from a Resources asset into static fields during Awake. It then
 * initialises the Upsight and MAT components on the same GameObject when they are present.
 * DeltaDNAInitializer reads the DeltaDNA fields in its own Start, which Unity calls after Awake.
 * ReadSerialFile is public and static, so other code can also reload the fields.
 */
using UnityEngine;

public class TelteRex : MonoBehaviour {

	/// <summary>
	/// These are string constants for store and device types. BUILD_STORE and BUILD_TYPE hold
	/// whatever values the asset supplies.
	/// </summary>
	public const string VERSION_VALUE = "1.6.1";
	public const string BUILD_STORE_IOS = "BuildStoreIOS";
	public const string BUILD_STORE_GOOGLE = "BuildStoreGoogle";
	public const string BUILD_STORE_AMAZON = "BuildStoreAmazon";
	public const string BUILD_TYPE_PHONE = "BuildTypePhone";
	public const string BUILD_TYPE_TABLET = "BuildTypeTablet";
	public const string BUILD_TYPE_UNIVERSAL = "BuildTypeUniversal";

	public static string BUILD_STORE;
	public static string BUILD_TYPE;
	public static bool BUILD_INTERNATIONAL;
	public static string PLAYHAVEN_PHONE_TOKEN;
	public static string PLAYHAVEN_PHONE_SECRET;
	public static string PLAYHAVEN_PHONE_GAME_ID;
	
	public static string MAT_ADVERTISER_ID;
	public static string MAT_CONVERSION_KEY;
	public static string MAT_PACKAGE_NAME;
	public static string MAT_APPLICATION_NAME;
	
	public static string DELTADNA_KEY_DEV;
	public static string DELTADNA_KEY_LIVE;
	public static string DELTADNA_URL_COLLECT;
	public static string DELTADNA_URL_ENGAGE;

	/// <summary>
	/// This guards only this instance against running Awake setup twice. The field stays
	/// serialized, though hidden in the Inspector.
	/// </summary>
	[HideInInspector] public bool m_initialized = false;

	private UpsightInitializer _upsightInitializer;
	private MATSampleScript _matSample;
	private DeltaDNAInitializer _deltaDNAInitializer;

	void Awake()
	{
		if (m_initialized)
		{
			return;
		}
		m_initialized = true;

		_upsightInitializer = GetComponent<UpsightInitializer>();
		_matSample = GetComponent<MATSampleScript>();
		_deltaDNAInitializer = GetComponent<DeltaDNAInitializer>();

		// The fields must be loaded first, because UpsightInitializer.Init passes the Playhaven
		// values straight to Upsight.
		ReadSerialFile ();

		// Both components are optional, and a missing one is skipped.
		if (_upsightInitializer != null)
		{
			_upsightInitializer.Init();
		}
		if (_matSample != null)
		{
			_matSample.Init();
		}
	}

	// from our config file
	public static void ReadSerialFile()
	{
		// Expects a TelteRexInfo asset at Resources/binaries/TelteRexInfo; if it is missing, info
		// is null and the first field access throws.
		TelteRexInfo info = Resources.Load<TelteRexInfo>("binaries/TelteRexInfo");

		// Every static field is overwritten on each call and shared by all readers.
		BUILD_STORE = info.buildStore;
		BUILD_TYPE = info.buildType;
		BUILD_INTERNATIONAL = info.buildInternational;
		PLAYHAVEN_PHONE_TOKEN = info.playhavenToken;
		PLAYHAVEN_PHONE_SECRET = info.playhavenSecret;
		PLAYHAVEN_PHONE_GAME_ID = info.playhavenGameID;
		MAT_ADVERTISER_ID = info.matAdID;
		MAT_CONVERSION_KEY = info.matConversionKey;
		MAT_PACKAGE_NAME = info.matPackageName;
		MAT_APPLICATION_NAME = info.matApplicationName;
		DELTADNA_KEY_DEV = info.deltaDNAKeyDev;
		DELTADNA_KEY_LIVE = info.deltaDNAKeyLive;
		DELTADNA_URL_COLLECT = info.deltaDNAUrlCollect;
		DELTADNA_URL_ENGAGE = info.deltaDNAUrlEngage;
	}
}
