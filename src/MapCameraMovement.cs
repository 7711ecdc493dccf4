/*
 * Scrolls the map camera between sections that behave as a wrapping ring. Awake picks the start
 * section from GlobalSettings.curWorld, using 0 for section 3 without the jungle purchase. Start
 * offsets the camera by m_movement per index, recentres everything on x = 0 and records the
 * enabled colliders. An arrow click disables input and tweens the camera one m_movement step. When
 * the tween ends, ScreenMovementComplete recentres the camera and sections on x = 0, moves the end
 * section to the side the camera came from, then restores input.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using com.bravavel.util;

public class MapCameraMovement : MonoBehaviour
{
	private List<Collider> _colliders;

    public Transform m_camera;
	public Vector3 m_movement;
	public float m_moveDuration = 1.0f;
	
	public int m_currentMapSectionIndex;

	[HideInInspector]
	public Signal m_arrowClicked = new Signal();

	private LTDescr _currentTween;
	private Vector3 _currentMoveTarget;

	/// <summary>
	/// Not read or written by any method here.
	/// </summary>
	private float _nextMove;

	public List<Transform> m_mapSections;

	public GameObject m_leftArrow;
	public GameObject m_rightArrow;

	public AudioSource m_uiAudioSource;
	public AudioClip m_arrowAudioClip;
	public AudioClip m_buttonPressAudioClip;

	private void Awake()
	{
		m_currentMapSectionIndex = (int)GlobalSettings.curWorld;
		if(m_currentMapSectionIndex == 3 && !GlobalSettings.iapJunglePurchased)
		{
			m_currentMapSectionIndex = 0;
		}
	}

	private void Start()
	{
		// Example: index 2 with movement (10,0,0) shifts the camera 20 units along x.
		m_camera.position += m_movement * m_currentMapSectionIndex;
		_currentMoveTarget = m_camera.position;

		CenterSectionsAndCamera();

		if(m_currentMapSectionIndex < 2)
		{
			MoveSectionLeft();
		}

		// Only colliders already enabled here are recorded, so ones disabled earlier are left
		// alone by SetInteractable.
		_colliders = FindObjectsOfType<Collider>().ToList().Where(c => c.enabled).ToList();
	}

	private void MoveSectionLeft()
	{
        // Ascending x, so the first entry is the leftmost section and the last is the rightmost.
        m_mapSections.Sort(delegate(Transform x, Transform y)
        {
            if (x.position.x < y.position.x)
            {
                return -1;
            }
            else if (x.position.x == y.position.x)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        });
        
        var firstTransform = m_mapSections[0];
        var lastTransform = m_mapSections[m_mapSections.Count - 1];

		// Example: sections at x = -10, 0 and 10 with movement 10; the one at 10 moves to -20.
		lastTransform.transform.position = firstTransform.transform.position - m_movement;
	}

	private void MoveSectionRight()
	{
        m_mapSections.Sort(delegate(Transform x, Transform y)
                   {
                       if (x.position.x < y.position.x)
                       {
                           return -1;
                       }
                       else if (x.position.x == y.position.x)
                       {
                           return 0;
                       }
                       else
                       {
                           return 1;
                       }
                   });

        var firstTransform = m_mapSections[0];
        var lastTransform = m_mapSections[m_mapSections.Count - 1];

        // Example: sections at x = -10, 0 and 10 with movement 10; the one at -10 moves to 20.
        firstTransform.transform.position = lastTransform.transform.position + m_movement;
	}

	private void CenterSectionsAndCamera()
	{
		// With the camera already at x = 0, only the tween reference is cleared.
		if(m_camera.position.x != 0)
		{
			// Everything shifts by the same amount, so the view does not change while the numbers
			// return to the origin.
			Vector3 distanceToMove = new Vector3(-m_camera.position.x, 0, 0);
			foreach(Transform t in m_mapSections)
			{
				t.position += distanceToMove;
			}

			m_camera.position += distanceToMove;
			_currentMoveTarget += distanceToMove;

			// A negative shift means the camera had moved right, so the leftmost section is
			// carried to the right end.
			if(distanceToMove.x < 0)
			{
				MoveSectionRight();
			}
			else
			{
				MoveSectionLeft();
			}
		}
		// Cleared so a later click does not call cancel on a finished tween.
		_currentTween = null;
	}
	
	public void LeftButtonClickedHandler()
	{
		m_uiAudioSource.PlayOneShot(m_arrowAudioClip);
		m_uiAudioSource.PlayOneShot(m_buttonPressAudioClip);
		
		SetInteractable(false);
		// Wraps below zero, e.g. 0 becomes Count-1; the index is only bookkeeping and does not
		// drive the camera.
		--m_currentMapSectionIndex;
		if(m_currentMapSectionIndex < 0)
		{
			m_currentMapSectionIndex += m_mapSections.Count;
		}

		if(_currentTween != null)
		{
			_currentTween.cancel();
		}
        
		// Counted from the previous target rather than the camera's current position, so the step
		// is always exactly one m_movement.
		_currentMoveTarget -= m_movement;
		_currentTween = LeanTween.move(m_camera.gameObject, _currentMoveTarget, m_moveDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(ScreenMovementComplete);

		m_arrowClicked.emit();
	}
	
	public void RightButtonClickedHandler()
	{
		m_uiAudioSource.PlayOneShot(m_arrowAudioClip);
		m_uiAudioSource.PlayOneShot(m_buttonPressAudioClip);
		
		SetInteractable(false);
		++m_currentMapSectionIndex;
		// Wraps at Count, e.g. Count-1 becomes 0.
		m_currentMapSectionIndex %= m_mapSections.Count;
		if(_currentTween != null)
		{
			_currentTween.cancel();
		}

		_currentMoveTarget += m_movement;
		_currentTween = LeanTween.move(m_camera.gameObject, _currentMoveTarget, m_moveDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(ScreenMovementComplete);
		
		m_arrowClicked.emit();
	}

	private void SetInteractable(bool value)
	{
		foreach(var collider in _colliders)
		{
			collider.enabled = value;
		}

		// Arrows come back only when ScreenMovementComplete runs after the tween.
		m_leftArrow.SetActive(value);
		m_rightArrow.SetActive(value);
	}
	
	protected void ScreenMovementComplete()
	{
		CenterSectionsAndCamera();
		
		SetInteractable(true);
	}
}
