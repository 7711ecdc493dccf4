/*
 * Holds game-wide state in static fields: region, animated volumes and time scale, level states
 * for four worlds of five levels, and reward flags. A GameObject built by the static constructor
 * survives scene loads and advances the three animated values each frame. Their change callbacks
 * push volume and time scale into Unity. SaveToFile and ReadFromFile copy the persisted fields
 * through a GameInfo struct with BinaryFormatter, where the reader is limited to a whitelist of
 * types and upgrades older save versions, and Reset restores the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using com.bravavel.Animation;
using com.bravavel.util;
using ArabicSupport;

public class GlobalSettings : MonoBehaviour
{
	public static string regionPrefix = "US";
	public static string regionFolder = "English";
	
	/// <summary>
	/// Has no change callback, so listeners such as BackgroundMusic watch it instead.
	/// </summary>
	public static AnimatedFloat backgroundMusicVolume = new AnimatedFloat(1f);
	public static AnimatedFloat volume = new AnimatedFloat(1f, OnVolumeChange);
	public static AnimatedFloat timeScale = new AnimatedFloat(1f, OnTimeScaleChange);
	
	/// <summary>
	/// Twenty entries, five per world in the order of the trailing comments, indexed as world * 5 +
	/// level. AllLevelsCompleteInWorld treats 0, 1 and 2 alike as not complete.
	/// </summary>
	public static int[] levelStates =
	{
		2, 2, 0, 0, 0, // Farm
		2, 2, 0, 0, 0, // Bay
		2, 2, 0, 0, 0, // Tundra
		0, 0, 0, 0, 0, // Jungle
	};
	
	public static LevelNameEnum curLevel = LevelNameEnum.SeaChicken;
	public static WorldNameEnum curWorld = WorldNameEnum.FARM;
	public static bool iapJunglePurchased = false;
	public static string curSceneName = "TitleScene";
	
	public static Value<bool> isPaused = new Value<bool>(false);
	public static Pup[] activePups = { Pup.Zuma, Pup.Chase };
	public static RescueRewards[] activeRewards = new RescueRewards[1];
	/// <summary>
	/// HasReward counts an entry as present once its value is non-null. Reset and ReadFromFile
	/// replace this dictionary rather than clear it, so a reference taken earlier no longer sees
	/// later changes.
	/// </summary>
	public static Dictionary<RescueRewards, bool?> rewardEarnedState =
		new Dictionary<RescueRewards, bool?>
	{
		{ RescueRewards.SuperSub, null },
		{ RescueRewards.IcySliders, null },
		{ RescueRewards.PocketPeeker, null },
		{ RescueRewards.ReelHerIn, null },
		{ RescueRewards.ZoominZuma, null },
		{ RescueRewards.MasterDigger, null },
		{ RescueRewards.TapHammer, null },
		{ RescueRewards.BeeSleeper, null },
		{ RescueRewards.AirOinker, null },
		{ RescueRewards.SilverLining, null },
		{ RescueRewards.FixerPup, null },
		{ RescueRewards.HighFlyingFetch, null },
		{ RescueRewards.PowerPlower, null },
		{ RescueRewards.FarmComplete, null },
		{ RescueRewards.BayComplete, null },
		{ RescueRewards.TundraComplete, null },
		{ RescueRewards.AllComplete, null },
		{ RescueRewards.ToyingAround, null },
		{ RescueRewards.EyeInTheSky, null },
		{ RescueRewards.SpiderPup, null },
		{ RescueRewards.HideAndSeekChamp, null },
		{ RescueRewards.MysteryEgg, null },
		{ RescueRewards.SkyeFlying, null },
		{ RescueRewards.DanceMaster, null },
		{ RescueRewards.JungleComplete, null },
	};
	public static Dictionary<RescueRewards, bool?> rewardCongratulatedState =
		new Dictionary<RescueRewards, bool?>
	{
		{ RescueRewards.SuperSub, null },
		{ RescueRewards.IcySliders, null },
		{ RescueRewards.PocketPeeker, null },
		{ RescueRewards.ReelHerIn, null },
		{ RescueRewards.ZoominZuma, null },
		{ RescueRewards.MasterDigger, null },
		{ RescueRewards.TapHammer, null },
		{ RescueRewards.BeeSleeper, null },
		{ RescueRewards.AirOinker, null },
		{ RescueRewards.SilverLining, null },
		{ RescueRewards.FixerPup, null },
		{ RescueRewards.HighFlyingFetch, null },
		{ RescueRewards.PowerPlower, null },
		{ RescueRewards.FarmComplete, null },
		{ RescueRewards.BayComplete, null },
		{ RescueRewards.TundraComplete, null },
		{ RescueRewards.AllComplete, null },
		
		{ RescueRewards.ToyingAround, null },
		{ RescueRewards.EyeInTheSky, null },
		{ RescueRewards.SpiderPup, null },
		{ RescueRewards.HideAndSeekChamp, null },
		{ RescueRewards.MysteryEgg, null },
		{ RescueRewards.SkyeFlying, null },
		{ RescueRewards.DanceMaster, null },
		{ RescueRewards.JungleComplete, null },
	};

	public static bool firstHubSceneEver = true;

	public static GlobalSettings _instance;
	/// <summary>
	/// Written into every save. ReadFromFile passes the loaded number to
	/// UpdateMemoryFromPrevVersion, which rewrites any save whose number differs.
	/// </summary>
	private const int MEMORY_VERSION = 1;

	public static GlobalSettings instance
	{
		get { return _instance; }
		private set { _instance = value; }
	}

	public void Awake() { }

	/// <summary>
	/// Advances all three animated values by the frame's elapsed seconds.
	/// </summary>
	public void Update()
	{
		var delta = Time.deltaTime;
		backgroundMusicVolume.update(delta);
		volume.update(delta);
		timeScale.update(delta);
	}

	/// <summary>
	/// A static constructor runs once, before the first use of any static member, so touching any
	/// setting creates the persistent host. In the editor outside play mode no host is made and
	/// instance stays null.
	/// </summary>
	static GlobalSettings()
	{
		// Only create singleton in runtime
		if (Application.isPlaying)
		{
			var host = new GameObject("GlobalSettings");
			instance = host.AddComponent<GlobalSettings>();
			GameObject.DontDestroyOnLoad(host);
		}
	}

	public static void OnVolumeChange(float nNewVal, float nOldVal)
	{
		AudioListener.volume = nNewVal;
	}

	public static void OnTimeScaleChange(float nNewVal, float nOldVal)
	{
		Time.timeScale = nNewVal;
	}

	/// <summary>
	/// Restores progress and audio defaults, and unlocks the first two levels of the fourth block
	/// when iapJunglePurchased is set. timeScale, the region fields, curSceneName and
	/// iapJunglePurchased keep their values.
	/// </summary>
	public static void Reset()
	{
		backgroundMusicVolume = new AnimatedFloat(1f);
		volume = new AnimatedFloat(1f, OnVolumeChange);

		levelStates = new int[]
		{
			2, 2, 0, 0, 0,
			2, 2, 0, 0, 0,
			2, 2, 0, 0, 0,
			0, 0, 0, 0, 0,
		};

		if (iapJunglePurchased)
		{
			// Indices 15 and 16 are the first two of the fourth block, matching the 2, 2 start of
			// the other three.
			levelStates[15] = 2;
			levelStates[16] = 2;
		}

		rewardEarnedState =
			new Dictionary<RescueRewards, bool?>
		{
			{ RescueRewards.SuperSub, null },
			{ RescueRewards.IcySliders, null },
			{ RescueRewards.PocketPeeker, null },
			{ RescueRewards.ReelHerIn, null },
			{ RescueRewards.ZoominZuma, null },
			{ RescueRewards.MasterDigger, null },
			{ RescueRewards.TapHammer, null },
			{ RescueRewards.BeeSleeper, null },
			{ RescueRewards.AirOinker, null },
			{ RescueRewards.SilverLining, null },
			{ RescueRewards.FixerPup, null },
			{ RescueRewards.HighFlyingFetch, null },
			{ RescueRewards.PowerPlower, null },
			{ RescueRewards.FarmComplete, null },
			{ RescueRewards.BayComplete, null },
			{ RescueRewards.TundraComplete, null },
			{ RescueRewards.AllComplete, null },
			{ RescueRewards.ToyingAround, null },
			{ RescueRewards.EyeInTheSky, null },
			{ RescueRewards.SpiderPup, null },
			{ RescueRewards.HideAndSeekChamp, null },
			{ RescueRewards.MysteryEgg, null },
			{ RescueRewards.SkyeFlying, null },
			{ RescueRewards.DanceMaster, null },
			{ RescueRewards.JungleComplete, null },
		};
		rewardCongratulatedState =
			new Dictionary<RescueRewards, bool?>
		{
			{ RescueRewards.SuperSub, null },
			{ RescueRewards.IcySliders, null },
			{ RescueRewards.PocketPeeker, null },
			{ RescueRewards.ReelHerIn, null },
			{ RescueRewards.ZoominZuma, null },
			{ RescueRewards.MasterDigger, null },
			{ RescueRewards.TapHammer, null },
			{ RescueRewards.BeeSleeper, null },
			{ RescueRewards.AirOinker, null },
			{ RescueRewards.SilverLining, null },
			{ RescueRewards.FixerPup, null },
			{ RescueRewards.HighFlyingFetch, null },
			{ RescueRewards.PowerPlower, null },
			{ RescueRewards.FarmComplete, null },
			{ RescueRewards.BayComplete, null },
			{ RescueRewards.TundraComplete, null },
			{ RescueRewards.AllComplete, null },
			
			{ RescueRewards.ToyingAround, null },
			{ RescueRewards.EyeInTheSky, null },
			{ RescueRewards.SpiderPup, null },
			{ RescueRewards.HideAndSeekChamp, null },
			{ RescueRewards.MysteryEgg, null },
			{ RescueRewards.SkyeFlying, null },
			{ RescueRewards.DanceMaster, null },
			{ RescueRewards.JungleComplete, null },
		};

		firstHubSceneEver = true;
		
		curLevel = LevelNameEnum.SeaChicken;
		curWorld = WorldNameEnum.FARM;
	}
	
	/// <summary>
	/// A world of -1 picks curWorld; otherwise world selects the block, so world 2 checks indices
	/// 10 through 14. A level counts as complete only if its state is none of 0, 1 or 2, and the
	/// first level that fails ends the scan.
	/// </summary>
	public static bool AllLevelsCompleteInWorld(int world = -1)
	{
		int startIdx = 0;

		if (world == -1)
		{
			startIdx = (int)curWorld * 5;
		}
		else
		{
			startIdx = world * 5;
		}

		int endIdx = startIdx + 5;
		bool allInWorldComplete = true;
		
		for (int i = startIdx; i < endIdx; i++)
		{
			if (levelStates[i] == 2 || levelStates[i] == 1 || levelStates[i] == 0)
			{
				allInWorldComplete = false;
				break;
			}
		}
		
		return allInWorldComplete;
	}

	public static bool AllLevelsCompleteInGame()
	{
		// The && operator stops at the first incomplete world, so later worlds are not scanned.
		bool allComplete = AllLevelsCompleteInWorld(0);
		allComplete = allComplete && AllLevelsCompleteInWorld(1);
		allComplete = allComplete && AllLevelsCompleteInWorld(2);
		allComplete = allComplete && AllLevelsCompleteInWorld(3);

		return allComplete;
	}

	public static bool HasReward()
	{
		// One less than the number of names in RescueRewards. Indices 0 up to that count minus one
		// are cast to the enum and looked up, and an index absent from the dictionary counts as
		// null.
		int rewardCount = Enum.GetNames(typeof(RescueRewards)).Length - 1;
		bool? rewardAwarded = null;
		
		for (int i = 0; i < rewardCount; i++)
		{
			rewardAwarded = rewardEarnedState.ContainsKey((RescueRewards)i) ? rewardEarnedState[(RescueRewards)i] : null;
			if (rewardAwarded != null)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Creates SaveData under persistentDataPath when it is missing, then overwrites
	/// GameSettings.dat with the current memory version and the persisted fields. Region, time
	/// scale and curLevel are not written.
	/// </summary>
	static public void SaveToFile()
	{
		// Make sure the directory exists
		string saveFileDir = Application.persistentDataPath + "/SaveData";
		string saveFilePath = saveFileDir + "/GameSettings.dat";

		if(Directory.Exists(saveFileDir) == false)
		{
			Directory.CreateDirectory(saveFileDir);
		}

		var bf = new BinaryFormatter();
		var file = File.Create(saveFilePath);
		var data = new GameInfo();

		data.memoryVersion = MEMORY_VERSION;
		data.volume = volume._;
		data.bgVolume = backgroundMusicVolume._;
		data.curSceneName = curSceneName;
		data.firstHubSceneEver = firstHubSceneEver;
		data.levelStates = levelStates;
		data.rewardEarnedState = rewardEarnedState;
		data.rewardCongratulatedState = rewardCongratulatedState;
		data.curWorld = curWorld;
		data.iapJunglePurchased = iapJunglePurchased;

		try
		{
			bf.Serialize(file, data);
		}
		finally
		{
			file.Close();
		}
	}

	/// <summary>
	/// Loads only when the file exists; otherwise the statics keep their current values. A
	/// Deserialize exception propagates after the file is closed. A stream the binder rejects
	/// therefore ends the load before any static is changed.
	/// </summary>
	static public void ReadFromFile()
	{
		string saveFilePath = Application.persistentDataPath + "/SaveData/GameSettings.dat";

		if (File.Exists(saveFilePath))
		{
			var bf = new BinaryFormatter();
			// The binder is consulted for the types named in the stream, so only types that
			// IsSaveDataType accepts are created.
			bf.Binder = new SaveDataBinder();
			var file = File.Open(saveFilePath, FileMode.Open);
			GameInfo data;
			try
			{
				data = (GameInfo)bf.Deserialize(file);
			}
			finally
			{
				file.Close();
			}

			volume._ = data.volume;
			backgroundMusicVolume._ = data.bgVolume;
			curSceneName = data.curSceneName;
			firstHubSceneEver = data.firstHubSceneEver;
			// levelStates takes the saved array, so its length comes from the file rather than
			// from the twenty-entry default.
			levelStates = data.levelStates;

			rewardEarnedState = data.rewardEarnedState;
			rewardCongratulatedState = data.rewardCongratulatedState;
			curWorld = data.curWorld;
			iapJunglePurchased = data.iapJunglePurchased;

			// This time or in the future we can use this value to see if we need to update a save file from an old version
			UpdateMemoryFromPrevVersion(data);
		}
		else 
		{
			Debug.Log("No saved game data found.");
		}
	}

	/// <summary>
	/// Equal versions return without writing. Any other version is saved again under
	/// MEMORY_VERSION, after version 0 has indices 15 to 19 reset to 0, so the next read returns
	/// early.
	/// </summary>
	static private void UpdateMemoryFromPrevVersion(GameInfo data)
	{
		if(data.memoryVersion == MEMORY_VERSION)
		{
			return;
		}
		else if(data.memoryVersion == 0)
		{
			// Saves from version 0 may have the Jungle unlocked; lock it again
			levelStates[15] = 0;
			levelStates[16] = 0;
			levelStates[17] = 0;
			levelStates[18] = 0;
			levelStates[19] = 0;
		}

		// Save the updated memory file for the next time we do anything
		SaveToFile();
	}

	/// <summary>
	/// Save record in which memoryVersion identifies the layout and the other fields mirror the
	/// static fields of the same names.
	/// </summary>
	[Serializable]
	struct GameInfo
	{
		public int memoryVersion;
		public float volume;
		public float bgVolume;
		public string curSceneName;
		public bool firstHubSceneEver;
		public int[] levelStates;
		public Dictionary<RescueRewards, bool?> rewardEarnedState;
		public Dictionary<RescueRewards, bool?> rewardCongratulatedState;
		public WorldNameEnum curWorld;
		public bool iapJunglePurchased;
	}

	// Only lets the save data's own types and the core library types it is built from be read back
	private sealed class SaveDataBinder : SerializationBinder
	{
		/// <summary>
		/// Builds an assembly-qualified name from the two parts. A type that cannot be resolved,
		/// fails IsSaveDataType or is the delegate serialization holder raises
		/// SerializationException, which ends deserialization.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null
				|| !IsSaveDataType(type)
				|| typeName.StartsWith("System.DelegateSerializationHolder"))
			{
				throw new SerializationException("Unexpected type in save data: " + typeName);
			}
			return type;
		}

		/// <summary>
		/// Checks a type recursively. Single-dimension arrays pass if their element passes,
		/// delegates never pass, and every generic argument must pass first. After that, types from
		/// this game's assembly pass; from the core library only primitives, enums, string,
		/// Nullable&lt;&gt; and System.Collections.Generic types pass. So bool? passes and int[,]
		/// fails.
		/// </summary>
		private static bool IsSaveDataType(Type type)
		{
			if (type.IsArray)
				return type.GetArrayRank() == 1 && IsSaveDataType(type.GetElementType());
			if (typeof(Delegate).IsAssignableFrom(type))
				return false;
			if (type.IsGenericType)
			{
				foreach (Type argument in type.GetGenericArguments())
				{
					if (!IsSaveDataType(argument))
						return false;
				}
			}
			if (type.Assembly == typeof(GlobalSettings).Assembly)
				return true;
			if (type.Assembly != typeof(int).Assembly)
				return false;
			if (type.IsPrimitive || type.IsEnum || type == typeof(string))
				return true;
			return type.IsGenericType
				&& (type.GetGenericTypeDefinition() == typeof(Nullable<>)
					|| type.Namespace == "System.Collections.Generic");
		}
	}
}
