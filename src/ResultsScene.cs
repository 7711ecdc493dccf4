/*
 * Records the result of a finished level, then waits for the celebration animations before leaving
 * the scene. Awake unlocks the next level in the world and marks the current level with or without
 * stars. When that level completes the world, Awake adds the world and game completion rewards and
 * queues a hub cutscene. Start connects the treat's victory signal and each pup's animation signal
 * to one counter. When every connected signal has fired, or Escape is pressed, LoadNextScene goes
 * to the hub or the map. Awake must run first, because it creates the Disposer and ActionChain
 * that Start uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class ResultsScene : MonoBehaviour
{
	/// <summary>
	/// Completion signals received so far; compared with _neededCompletionCount to decide when to
	/// leave the scene.
	/// </summary>
	private int _completionCount;

	private int _neededCompletionCount;

    public Treat m_treat;

    public PupModelSelector[] m_pupSelectors;

    public ResultsTutorial m_resultsTutorial;

    public RescueRewardsController m_rewardController;
    
    public SoundFXPlayer m_soundFXPlayer;

    public GameObject m_singleBone;
    public GameObject m_multiBone;

    public PlayAndComplete m_inactiveTutorial;
    public InactiveSignaler m_inactivitySignaler;

	protected ActionChain _chain;

	protected Disposer _disposer;

	void Awake() {

        // Any active reward with no earned value yet is set to false, so the star check below
        // reads a definite value.
        foreach( var r in GlobalSettings.activeRewards )
        {
            if( GlobalSettings.rewardEarnedState[r] == null )
            {
                GlobalSettings.rewardEarnedState[r] = false;
            }
        }

		_disposer = gameObject.GetComponent<Disposer>();
		if( ! _disposer ) {
			_disposer = gameObject.AddComponent<Disposer>();
		}
		
		_chain = gameObject.GetComponent<ActionChain>();
		if( ! _chain ) {
			_chain = gameObject.AddComponent<ActionChain>();
		}

        int levelIndex = (int)GlobalSettings.curLevel;
        int worldIndex = (int)GlobalSettings.curWorld;

        // Each world owns five consecutive level entries; world 2, for example, covers levels 10
        // to 14, and only the first NOT_COMPLETE one there becomes UNLOCKED.
        int worldStart = 5 * (worldIndex);

        for (int i = worldStart; i < worldStart + 5; i++)
        {
            if(GlobalSettings.levelStates[i] == (int)LevelStateEnum.NOT_COMPLETE)
            {
                GlobalSettings.levelStates[i] = (int)LevelStateEnum.UNLOCKED;
                break;
            }
        }

        // Completion is sampled before and after the current level is marked, so world completion
        // rewards fire only for the level that finishes the world.
        bool allLevelsCompleteInWorldBefore = GlobalSettings.AllLevelsCompleteInWorld();

        var levelStatus = (int)LevelStateEnum.COMPLETE_NO_STARS;

        // The level earns all stars only when the first active reward holds true; a missing or
        // false value leaves it complete without stars.
        if( GlobalSettings.rewardEarnedState[GlobalSettings.activeRewards[0]].HasValue )
        {
            if( GlobalSettings.rewardEarnedState[GlobalSettings.activeRewards[0]].Value )
            {
                levelStatus = (int)LevelStateEnum.COMPLETE_ALL_STARS;
            }
        }

        GlobalSettings.levelStates[levelIndex] = levelStatus;

        bool allLevelsCompleteInWorldAfter = GlobalSettings.AllLevelsCompleteInWorld();

        if( !allLevelsCompleteInWorldBefore && allLevelsCompleteInWorldAfter )
        {
            HubScene.queuedExpeditionCutscene = GlobalSettings.curWorld;

            // Reward order: game completion first if it was earned, then the rewards already
            // active, then this world's completion reward.
            var rewards = new List<RescueRewards > ();

            if( GlobalSettings.AllLevelsCompleteInGame() )
            {
                GlobalSettings.rewardEarnedState[RescueRewards.AllComplete] = true;
                rewards.Add( RescueRewards.AllComplete );
            }

            rewards.AddRange( GlobalSettings.activeRewards );

            switch(GlobalSettings.curWorld )
            {
                    case WorldNameEnum.BAY:
                        GlobalSettings.rewardEarnedState[RescueRewards.BayComplete] = true;
                        rewards.Add( RescueRewards.BayComplete );
                        break;

                    case WorldNameEnum.FARM:
                        GlobalSettings.rewardEarnedState[RescueRewards.FarmComplete] = true;
                        rewards.Add( RescueRewards.FarmComplete );
                        break;

                    case WorldNameEnum.TUNDRA:
                        GlobalSettings.rewardEarnedState[RescueRewards.TundraComplete] = true;
                        rewards.Add( RescueRewards.TundraComplete );
                        break;

                    case WorldNameEnum.JUNGLE:
                        GlobalSettings.rewardEarnedState[RescueRewards.JungleComplete] = true;
                        rewards.Add( RescueRewards.JungleComplete );
                        break;
            default:
                UnityEngine.Debug.LogError( "World completed that isn't handled" );
                        break;
            }

            GlobalSettings.activeRewards = rewards.ToArray();

            // Moves the current world to the first of worlds 0 to 3 that is not fully complete; if
            // all of them are complete, curWorld stays as it was.
            for( int i=0; i<=3; i++)
            {
                if(!GlobalSettings.AllLevelsCompleteInWorld( i ) )
                {
                    GlobalSettings.curWorld = (WorldNameEnum)i;
                    break;
                }
            }
        }
		else
        {
            // NONE makes LoadNextScene go to the map instead of the hub.
            HubScene.queuedExpeditionCutscene = WorldNameEnum.NONE;
        }

        _disposer.connect( m_inactivitySignaler.InactiveSignal, HandleInactivity );
		_disposer.connect( m_inactiveTutorial.CompletedSignal, InactiveCompleted );
	}

    void Update()
    {
        // Escape skips the celebration and leaves at once.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            LoadNextScene();
        }
    }

	IEnumerator Start() {

        if( GlobalSettings.activePups.Length > 1 )
        {
            m_singleBone.SetActive( false );
            m_multiBone.SetActive( true );
        }
        else
        {
            m_singleBone.SetActive( true );
            m_multiBone.SetActive( false );
        }

        // One frame is yielded before the completion signals are connected.
        yield return null;

        _completionCount = 0;
        _neededCompletionCount = 0;

        _disposer.connect( m_treat.BoneConsumedSignal, BoneConsumed );
        _disposer.connect( m_treat.VictorySignal, IncrementCompletion );
        // The treat's victory counts as one needed completion; each pup adds one more a frame
        // later.
        _neededCompletionCount++;

        StartCoroutine( DelayedSignalConnectionCoroutine() );

        _disposer.connect( m_resultsTutorial.CompletedSignal, () => {
            m_inactivitySignaler.Running = true;
        } );
        m_resultsTutorial.Play();
	}

    IEnumerator DelayedSignalConnectionCoroutine() {
        yield return null;
        foreach( var pupSelector in m_pupSelectors )
        {
            // Selectors that are null or lack a GenericAnimationComplete child add no needed
            // completion, so they cannot hold up the scene change.
            if( pupSelector == null || pupSelector.GetComponentInChildren<GenericAnimationComplete>() == null )
            {
                continue;
            }

            _disposer.connect( pupSelector.GetComponentInChildren<EmitSignalOnMecanimTag>().MecanimSignal, IncrementCompletion );
            _neededCompletionCount++;
        }
    }

	protected void BoneConsumed ()
    {
        m_soundFXPlayer.StopAll();
        m_rewardController.StopAll();
	}
		
	private void IncrementCompletion() {
		_completionCount++;
		// Uses equality, so the load happens on the exact matching signal; for example, a treat
		// plus two pups needs three calls, and any later signals do not load again.
		if( _completionCount == _neededCompletionCount ) {                       
            LoadNextScene();
		}
	}

    void LoadNextScene()
    {
        // A queued expedition cutscene sends the player to the hub; otherwise the map is told it
        // is being entered from results.
        if (HubScene.queuedExpeditionCutscene != WorldNameEnum.NONE)
        {
            LoadingScene.LoadScene("HubScene", false);
        }
        else
        {
            MapScene.introState = MapIntroEnum.FROM_RESULTS;
            LoadingScene.LoadScene("MapScene", true);
        }
    }

    /// <summary>
    /// Plays the idle tutorial; InactiveCompleted turns the signaler back on afterwards.
    /// </summary>
    void HandleInactivity(bool firstTime)
    {
        m_inactiveTutorial.Play();
    }

    void InactiveCompleted()
    {
        m_inactivitySignaler.Running = true;
    }
}
