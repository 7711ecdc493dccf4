using com.bravavel.util;
using UnityEngine;

/// <summary>
/// Checks a number of flicks against a list of objects and issues a reward
/// </summary>
public class RewardFlickCounter : MonoBehaviour 
{	
	/// <summary>A list of objects that will trigger a callback if flicked</summary>
	public Flickable[] m_flickables;
    /// <summary>Reward player earns when not exceeding flick count</summary>
    public RescueRewards m_reward = RescueRewards.IcySliders;

    /// <summary>Max flicks allowed when earning reward</summary>
    public int m_flickCount = 6;

	/// <summary>Track number of times the player flicked any object</summary>
	private int _currentFlickCount;
	/// <summary>Used to destroy all callbacks on destroy</summary>
	protected Disposer _disposer;
	
    /// <summary>
    /// Instantiate protected variables
    /// </summary>
	private void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
	}

    /// <summary>
    /// Check for objects to detect flicks and create callbacks for each one.
    /// </summary>
	private void Start()
	{
		foreach(var f in m_flickables)
		{
			_disposer.connect(f.FlickedSignal, CountFlick);
		}
	}

    private void OnDestroy()
    {
        // The reward is judged on destroy, so every flick up to teardown counts; reaching exactly
        // m_flickCount still earns it.
        if (m_reward != RescueRewards.None && _currentFlickCount <= m_flickCount)
        {
            if (!GlobalSettings.rewardEarnedState[m_reward] ?? false)
            {
                GlobalSettings.rewardEarnedState[m_reward] = true;
            }
        }
    }

	/// <summary>
    /// Callback for flick, you can customize what number performs an action with the currentFlickCount property.
	/// </summary>
	private void CountFlick()
	{
		_currentFlickCount ++;
	}

}
