/*
 * In Awake, fills m_levelName with the scene name for the level chosen in the inspector. None logs
 * an error and leaves the name as it was.
 */
using UnityEngine;

[System.Serializable]
public class MapLevel : MonoBehaviour
{
	public LevelNameEnum m_level;

	/// <summary>
	/// Hidden because Awake fills it; for listed levels, any inspector value is overwritten.
	/// </summary>
	[HideInInspector]
	public string m_levelName;

	private void Awake()
	{
		if(m_level == LevelNameEnum.None)
		{
			Debug.LogError("LEVEL SHOULD NOT BE SET TO NONE!!!!!!!!");
			return;
		}

		// The mapping is fixed here and does not follow enum order; LevelSelector reads the result
		// for its reward log.
		switch(m_level)
		{
		case LevelNameEnum.MikeBeaver_3:
			m_levelName = "GiveADogABoneGameScene";
			break;
		case LevelNameEnum.RayBear_4:
			m_levelName = "PigPenPickleGameScene";
			break;
		case LevelNameEnum.ElGorilla_5:
			m_levelName = "UpPupAndAwayGameScene";
			break;
		case LevelNameEnum.HappyChicken_6:
			m_levelName = "PopcornChickenGameScene";
			break;
		case LevelNameEnum.HenrySquirrel_1:
			m_levelName = "ComeHomePigsGameScene";
			break;
		case LevelNameEnum.RalphBee_7:
			m_levelName = "SleepyBeesGameScene";
			break;
		case LevelNameEnum.HappyChicken_1:
			m_levelName = "SeaChickenGameScene";
			break;
		case LevelNameEnum.ElGorilla_1:
			m_levelName = "UnsinkTheCapnGameScene";
			break;
		case LevelNameEnum.MikeBeaver_1:
			m_levelName = "WaterKittyGameScene";
			break;
		case LevelNameEnum.RalphBee_1:
			m_levelName = "StrandedDolphinGameScene";
			break;
		case LevelNameEnum.ZuriePenguin_1:
			m_levelName = "LostPenguinsGameScene";
			break;
		case LevelNameEnum.GingerPolarBear_4:
			m_levelName = "DeepSnowGameScene";
			break;
		case LevelNameEnum.RayBear_2:
			m_levelName = "CmonCaliGameScene";
			break;
		case LevelNameEnum.GingerPolarBear_1:
			m_levelName = "OhDeerGameScene";
			break;
		case LevelNameEnum.HenrySquirrel_2:
			m_levelName = "IntoTheCaveGameScene";
			break;
		case LevelNameEnum.GingerPolarBear_2:
			m_levelName = "MonkeyBusinessGameScene";
			break;
		case LevelNameEnum.ZurieAndGinger:
			m_levelName = "SpotTheCapnGameScene";
			break;
		case LevelNameEnum.GingerPolarBear_3:
			m_levelName = "TempleTroubleGameScene";
			break;
		case LevelNameEnum.ZuriePenguin_3:
			m_levelName = "BabyBirdGameScene";
			break;
		case LevelNameEnum.ZuriePenguin_4:
			m_levelName = "PrimatePursuitGameScene";
			break;
		// Values not listed keep m_levelName as it was.
		default:
			break;
		}
	}
}
