/*
 * Map marker for one level. Awake makes sure Disposer and ActionChain exist, hides the priority
 * object and reads this level's stored state from GlobalSettings.levelStates through the sibling
 * MapLevel. It also shrinks the priority object to zero scale, so SetPriority can grow it to full
 * size. Assigning state reapplies visuals through InitState. While selected, Update spins the
 * priority object, and deselecting snaps it back. Clicks emit clickedSignal only when mouse input
 * is enabled and the state is not 0.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class LevelSelector : MonoBehaviour
{
	#region members

	public GameObject m_priority;
	public GameObject m_reward;
	public GameObject m_body;
	public ParticleSystem m_highlight;
	
	[HideInInspector]
	public Signal<LevelSelector> clickedSignal = new Signal<LevelSelector>();
	
	[HideInInspector]
	public bool m_mouseEnabled = true;
	
	protected MapLevel _mapLevel;
	/// <summary>
	/// Codes from InitState: -1 coming soon, 0 locked, 1 unlocked, 2 and 3 in colour without
	/// reward, 4 reward.
	/// </summary>
	protected int _nState;
	protected Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;
	protected bool _selected;
	
	protected ParticleSystem _pointerFlash;
	
	#endregion
	
	#region properties
	
	public MapLevel mapLevel
	{
		get
		{
			return _mapLevel;
		}
	}
	
	public int state
	{
		get
		{
			return _nState;
		}
		set
		{
			_nState = value;
			// Each assignment reapplies the visuals, even when the value is unchanged.
			InitState ();
		}
	}
	
	public bool selected
	{
		get
		{
			return _selected;
		}
		set
		{
			if (!value)
			{
				m_priority.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
			}
			_selected = value;
		}
	}
	
	#endregion
	
	private void Awake()
	{
		_disposer = gameObject.GetComponent<Disposer>();
		
		if (!_disposer)
		{
			_disposer = gameObject.AddComponent<Disposer>();
		}
		
		_chain = gameObject.GetComponent<com.bravavel.ActionChain.ActionChain>();
		
		if (!_chain)
		{
			_chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
		}
		
		m_priority.SetActive (false);
		
		_mapLevel = GetComponent<MapLevel>();
		if (m_priority.transform.childCount > 0)
		{
			// Only the first child is checked; without a ParticleSystem there, this stays null and
			// FlashPointer does nothing.
			_pointerFlash = m_priority.transform.GetChild(0).GetComponent<ParticleSystem>();
		}
		// Needs a MapLevel on this object, and its m_level value, cast to int, must be a valid
		// index into levelStates.
		state = GlobalSettings.levelStates[(int)_mapLevel.m_level];
		// SetPriority(true) tweens up from this zero scale; SetPriority(false) does not shrink it
		// again.
		m_priority.transform.localScale = new Vector3(0, 0, 0);
	}

	private void Update()
	{
		if(_selected)
		{
			Vector3 rot = m_priority.transform.localRotation.eulerAngles;
			// 180 degrees per second is one full turn every 2 seconds.
			rot.y += 180 * Time.deltaTime;
			m_priority.transform.localRotation = Quaternion.Euler(rot);
		}
	}
	
	private void OnMouseDown()
	{
		if (m_mouseEnabled)
		{
			// State -1 has its collider disabled in InitState, so only the locked state 0 needs
			// filtering here.
			if (!(state == 0))
			{
				clickedSignal.emit(this);
			}
		}
	}
	
	protected void InitState()
	{
		switch (_nState)
		{
		// Only the collider changes; the greyscale and reward objects keep their previous
		// settings.
		case -1: //coming soon
			GetComponent<Collider>().enabled = false;
			break;
		// 0 and 1 share visuals: priority and reward hidden and the body greyscale.
		case 0: //locked
		case 1: //unlocked
			m_priority.SetActive(false);
			m_reward.SetActive(false);
			SetBodyGreyscale (true);
			break;
		case 2:
			m_reward.SetActive(false);
			SetBodyGreyscale (false);
			break;
		case 3:
			m_reward.SetActive(false);
			SetBodyGreyscale (false);
			break;
		case 4:	//reward
			m_reward.SetActive(true);
			SetBodyGreyscale (false);
			Debug.Log ("Reward earned for: " + _mapLevel.m_levelName);
			break;
		default:
			break;
		}
	}

	public void FlashPointer()
	{
		if(_pointerFlash != null)
		{
			_pointerFlash.Play();
		}
	}

	private void SetBodyGreyscale(bool value)
	{
		// Without an argument, GetComponentsInChildren returns only active renderers, so inactive
		// parts of the body keep their current greyscale value.
		var renderers = m_body.GetComponentsInChildren<Renderer>();
		foreach(var r in renderers)
		{
			foreach(var m in r.materials)
			{
				m.SetFloat("_Greyscale", value ? 1 : 0);
			}
		}
	}

	public void SetPriority(bool value)
	{
		m_priority.SetActive(value);
		if(value)
		{
			// Grows from the current scale to full size over 1 second.
			LeanTween.scale(m_priority, Vector3.one, 1.0f);
		}
	}

	public void Highlight()
	{
		m_highlight.Play();
	}
}
