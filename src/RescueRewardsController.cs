using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creates and controlls rescue reward selectors
/// </summary>
[RequireComponent( typeof( GridLayoutGroup ) )]
public class RescueRewardsController : MonoBehaviour
{
    /// <summary>Rescue reward selector prefab instanced the number of active rewards in the game</summary>
    public RescueRewardSelector m_prefab;
    /// <summary>Sound fx player to give to instances</summary>
    public SoundFXPlayer m_soundFXPlayer;
	/// <summary>Multiplier for particle size</summary>
	public float m_particleSizeMultiplier = 3f;
    /// <summary>List of all created rescue reward selectors</summary>
    public List<RescueRewardSelector> rewardSelectors { get; private set; }

    /// <summary> Create a reward selector for each active reward </summary>
    void Start()
    {
        var gridLayout = GetComponent<GridLayoutGroup>();
        // Half the cell width is used for both x and y, which centres the particle only in square
        // cells.
        var atCenter = gridLayout.cellSize.x / 2;

        rewardSelectors = new List<RescueRewardSelector>();
        for ( int i = 0; i < GlobalSettings.activeRewards.Length; i++ )
        {
            var rewardSelector = Instantiate( m_prefab );
            RectTransform selectorRect = rewardSelector.GetComponent<RectTransform>();

            rewardSelectors.Add( rewardSelector );
            rewardSelector.transform.SetParent( transform );
            selectorRect.localScale = Vector3.one;
            selectorRect.localRotation = Quaternion.identity;
            rewardSelector.transform.localScale = Vector3.one;
            // The index matches GlobalSettings.activeRewards, so selector order follows that
            // array.
            rewardSelector.m_globalRewardIndex = i;
            rewardSelector.m_soundFXPlayer = m_soundFXPlayer;
            rewardSelector.UpdateRewardStatus();
	        var particle = rewardSelector.GetComponentInChildren<ParticleSystem>();
		    if (particle != null)
	        {
		        particle.transform.localPosition = new Vector3(atCenter, atCenter, particle.transform.localPosition.z);
				// Scaled once on creation; running Start again on new instances would not stack
				// the multiplier.
				particle.startSize *= m_particleSizeMultiplier;
	        }
        }    
    }

    /// <summary>
    /// Turns off only the Button components; the selectors stay visible.
    /// </summary>
    public void StopAll()
    {
        for( int i = 0; i < rewardSelectors.Count; i++ )
        {
            rewardSelectors[ i ].GetComponent<Button>().enabled = false;
        }
    }
}
