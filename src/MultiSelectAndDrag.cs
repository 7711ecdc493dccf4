/*
 * Lets the first touch pick one collider from a list, drag it across a surface and release it,
 * with each frame spent in one of two states. When nothing is selected, a touch that begins this
 * frame is raycast against m_targetLayer. An accepted hit becomes target, emits SelectedSignal and
 * starts a drag on the matching Flickable. While selected, each frame with a touch moves target to
 * the point hit on m_layerMask, keeping any locked axes. The first frame with no touch can restore
 * the start position, then flicks the Flickable and emits DeselectedSignal.
 */
using System.Collections.Generic;
using UnityEngine;
using com.bravavel.util;

public class MultiSelectAndDrag : MonoBehaviour {


	public List<Collider> m_availableTargets;
	public LayerMask m_targetLayer;

	public Camera m_camera;
	public LayerMask m_layerMask;

	public bool m_dragX = true;
	public bool m_dragY = true;
	public bool m_dragZ = true;

	public bool m_resetPositionOnDeselect;

	public Signal<Collider> SelectedSignal = new Signal<Collider>();
	public Signal<Collider> DeselectedSignal = new Signal<Collider>();

	private RaycastHit _hit;
	private Ray _ray;
	private bool _targetIsSelected;
	private Vector3 _targetOriginalPosition;
	private Collider _target;
	/// <summary>
	/// A sentinel that means no usable touch this frame.
	/// </summary>
	private Vector2 _noInputPosition = new Vector2(float.MinValue, float.MinValue);

	/// <summary>
	/// Setting a new target first restores the previous one to its recorded start when
	/// m_resetPositionOnDeselect is on, then records the new target's position as its start.
	/// </summary>
	public Collider target
	{
		get
		{
			return _target;
		}
		set
		{
			if(target != null && m_resetPositionOnDeselect)
			{
				_target.transform.position = _targetOriginalPosition;
			}

			_target = value;

			if(_target != null)
			{
				_targetOriginalPosition = _target.transform.position;
			}
		}
	}

	void Update () 
	{
		if(_targetIsSelected)
		{
			Vector2 position = GetInputPosition();

			// A frame without a touch ends the drag, so lifting the finger is the release.
			if(position != _noInputPosition)
			{
				_ray = m_camera.ScreenPointToRay(position);

				if(Physics.Raycast(_ray, out _hit, float.MaxValue, m_layerMask))
				{
					Vector3 target = _hit.point;

					// A locked axis keeps the target's current coordinate. With m_dragY off, a hit
					// at (2, 0, 5) on a target at height 1 moves it to (2, 1, 5).
					if(!m_dragX)
					{
						target = new Vector3(_target.transform.position.x, target.y, target.z);
					}
					
					if(!m_dragY)
					{
						target = new Vector3(target.x, _target.transform.position.y, target.z);
					}
					
					if(!m_dragZ)
					{
						target = new Vector3(target.x, target.y, _target.transform.position.z);
					}
					
					_target.transform.position = target;
				}
			}
			else
			{
				_targetIsSelected = false;

				if(m_resetPositionOnDeselect)
				{
					_target.transform.position = _targetOriginalPosition;
				}

				// Lookup order: the target itself, then its parents, then a FlickableHolder on the
				// target.
				Flickable flickable = _target.GetComponent<Flickable>();

				if(flickable == null)
				{
					flickable = _target.GetComponentInParent<Flickable>();
				}

				if(flickable != null)
				{
					flickable.Flick();
				}
				else
				{
					FlickableHolder flickableHolder = _target.GetComponent<FlickableHolder>();

					if(flickableHolder != null)
					{
						flickableHolder.m_flickable.Flick();
					}
				}

				// Emitted after Flick, and target keeps its value after release.
				DeselectedSignal.emit(_target);
			}
		}
		else
		{
			Vector2 position = GetSelectInputPosition();
			
			if(position != _noInputPosition)
			{
				_ray = m_camera.ScreenPointToRay(position);
				
				// A hit must be on m_targetLayer and also be listed in m_availableTargets; other
				// hits are ignored.
				if(Physics.Raycast(_ray, out _hit, float.MaxValue, m_targetLayer.value) && m_availableTargets.Contains(_hit.collider))
				{
					target = _hit.collider;
					SelectedSignal.emit(_target);
					Debug.Log("Selected");

					Flickable flickable = _target.GetComponent<Flickable>();

					if(flickable == null)
					{
						flickable = _target.GetComponentInParent<Flickable>();
					}

					if(flickable != null)
					{
						flickable.StartDrag();
					}
					else
					{
						FlickableHolder flickableHolder = _target.GetComponent<FlickableHolder>();
						
						if(flickableHolder != null)
						{
							flickableHolder.m_flickable.StartDrag();
						}
					}

					_targetIsSelected = true;
				}
			}
		}
	}

	private Vector2 GetSelectInputPosition()
	{
		Vector2 position = _noInputPosition;

		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);

			switch(touch.phase)
			{
			// Only the Began phase counts, so a touch already down that slides onto a target does
			// not select it.
			case TouchPhase.Began:
				position = touch.position;
				break;
				
			default:
				break;
			}
		}
		
		return position;
	}

	private Vector2 GetInputPosition()
	{
		Vector2 position = _noInputPosition;
		
		if(Input.touchCount > 0)
		{
			position = Input.GetTouch(0).position;
		}
		
		return position;
	}

}
