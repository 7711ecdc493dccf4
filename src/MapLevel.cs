using UnityEngine;

/// <summary>
/// Maps the level enum to the game scene name it loads.
/// </summary>
[System.Serializable]
public class MapLevel : MonoBehaviour
{
	public LevelNameEnum m_level;

	[HideInInspector]
	public string m_levelName;

	private void Awake()
	{
		// With None, m_levelName stays unset.
		if(m_level == LevelNameEnum.None)
		{
			Debug.LogError("LEVEL SHOULD NOT BE SET TO NONE!!!!!!!!");
			return;
		}

		switch((int)m_level)
		{
		case (int)LevelNameEnum.MikeBeaver_3:
			m_levelName = "GiveADogABoneGameScene";
			break;
		case (int)LevelNameEnum.RayBear_4:
			m_levelName = "PigPenPickleGameScene";
			break;
		case (int)LevelNameEnum.ElGorilla_5:
			m_levelName = "UpPupAndAwayGameScene";
			break;
		case (int)LevelNameEnum.HappyChicken_6:
			m_levelName = "PopcornChickenGameScene";
			break;
		case (int)LevelNameEnum.HenrySquirrel_1:
			m_levelName = "ComeHomePigsGameScene";
			break;
		case (int)LevelNameEnum.RalphBee_7:
			m_levelName = "SleepyBeesGameScene";
			break;
		case (int)LevelNameEnum.HappyChicken_1:
			m_levelName = "SeaChickenGameScene";
			break;
		case (int)LevelNameEnum.ElGorilla_1:
			m_levelName = "UnsinkTheCapnGameScene";
			break;
		case (int)LevelNameEnum.MikeBeaver_1:
			m_levelName = "WaterKittyGameScene";
			break;
		case (int)LevelNameEnum.RalphBee_1:
			m_levelName = "StrandedDolphinGameScene";
			break;
		case (int)LevelNameEnum.ZuriePenguin_1:
			m_levelName = "LostPenguinsGameScene";
			break;
		case (int)LevelNameEnum.GingerPolarBear_4:
			m_levelName = "DeepSnowGameScene";
			break;
		case (int)LevelNameEnum.RayBear_2:
			m_levelName = "CmonCaliGameScene";
			break;
		case (int)LevelNameEnum.GingerPolarBear_1:
			m_levelName = "OhDeerGameScene";
			break;
		case (int)LevelNameEnum.HenrySquirrel_2:
			m_levelName = "IntoTheCaveGameScene";
			break;
		case (int)LevelNameEnum.GingerPolarBear_2:
			m_levelName = "MonkeyBusinessGameScene";
			break;
		case (int)LevelNameEnum.ZurieAndGinger:
			m_levelName = "SpotTheCapnGameScene";
			break;
		case (int)LevelNameEnum.GingerPolarBear_3:
			m_levelName = "TempleTroubleGameScene";
			break;
		case (int)LevelNameEnum.ZuriePenguin_3:
			m_levelName = "BabyBirdGameScene";
			break;
		case (int)LevelNameEnum.ZuriePenguin_4:
			m_levelName = "PrimatePursuitGameScene";
			break;
		// Levels not listed here keep an empty m_levelName.
		default:
			break;
		}
	}
}
