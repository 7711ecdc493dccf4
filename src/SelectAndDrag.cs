/*
 * Lets the first touch pick up one collider and drag it to where a camera ray hits m_layerMask,
 * holding any disabled axes fixed. Update only records touches that begin, and FixedUpdate does
 * the raycasts and movement. A pick needs a touch that begins on the target; dragging lasts while
 * any touch is down. Lifting the finger deselects the target, optionally snaps it back to its
 * recorded position, and calls Flick on a Flickable on the target or a parent. SelectedSignal and
 * DeselectedSignal are emitted around these changes.
 */
using UnityEngine;
using com.bravavel.util;

public class SelectAndDrag : MonoBehaviour
{
	public Signal SelectedSignal = new Signal();
	public Signal DeselectedSignal = new Signal();
	
	public Camera m_camera;
	public LayerMask m_layerMask;
	public bool m_offsetGrab;
	public bool m_resetPositionOnDeselect = true;
	public bool m_dragX = true;
	public bool m_dragY = true;
	
	public bool m_dragZ = true;
	public bool m_usePhysics = false;
	
	protected Vector3 _targetOriginalPosition;
	
	[SerializeField]
	protected Collider _target;
	
	/// <summary>
	/// Assigning a target also records its current position as the place it returns to on deselect.
	/// </summary>
	public Collider target
	{
		get
		{
			return _target;
		}
		set
		{
			_target = value;
			if(_target != null)
				_targetOriginalPosition = _target.transform.position;
		}
	}
	
	protected bool _targetIsSelected = false;
	private RaycastHit _hit;
	private Ray _ray;
	
	/// <summary>
	/// Compared by value to mean that no touch is present.
	/// </summary>
	private Vector2 _noInputPosition = new Vector2(float.MinValue, float.MinValue);
	/// <summary>
	/// Where a touch began in a frame with no fixed step, kept by Update for the next FixedUpdate.
	/// </summary>
	private Vector2 _beganPosition = new Vector2(float.MinValue, float.MinValue);
	private Vector3 _offset = Vector3.zero;
	
	// Use this for initialization
	private void Start ()
	{
		if(_target != null)
			_targetOriginalPosition = _target.transform.position;
	}
	
	/// <summary>
	/// Drops any stored began-touch and emits DeselectedSignal if a drag was under way;
	/// _targetIsSelected is left as it is.
	/// </summary>
	private void OnDisable()
	{
		_beganPosition = _noInputPosition;
		if(_targetIsSelected)
			DeselectedSignal.emit();
	}
	
	private void Update()
	{
		// Ignored while dragging, so a new touch cannot queue a pick in the middle of a drag.
		if(!_targetIsSelected && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
			_beganPosition = Input.GetTouch(0).position;
	}
	
	private void FixedUpdate()
	{
		if(_targetIsSelected)
		{
			Vector2 pos = GetInputPosition();
			if(pos != _noInputPosition)
			{	
				// The target goes to the hit point minus the grab offset; with m_offsetGrab off,
				// _offset stays zero and the pivot jumps to the hit point.
				_ray = m_camera.ScreenPointToRay(pos);
				if(Physics.Raycast(_ray, out _hit, float.MaxValue, m_layerMask))
				{
					Vector3 offsetPos = _hit.point - _offset;
					// Locked axes keep the current coordinate. For example, with m_dragY off, a
					// hit at (2, 5, 1) and zero offset moves a target at y = 0 to (2, 0, 1).
					if(!m_dragX)
						offsetPos = new Vector3(_target.transform.position.x, offsetPos.y, offsetPos.z);
					if(!m_dragY)
						offsetPos = new Vector3(offsetPos.x, _target.transform.position.y, offsetPos.z);
					if(!m_dragZ)
						offsetPos = new Vector3(offsetPos.x, offsetPos.y, _target.transform.position.z);
					
					// With m_usePhysics the target needs a Rigidbody, and it is moved through the
					// physics step instead of by setting the transform.
					if(m_usePhysics)
						_target.GetComponent<Rigidbody>().MovePosition(offsetPos);
					else
						_target.transform.position = offsetPos;
				}
			}	
			else
			{
				// No touch in this step means the finger was lifted: the target is deselected
				// first, then flicked if a Flickable is found.
				DeselectTarget();
				
				Flickable f = _target.GetComponent<Flickable>();
				if(f == null)
					f = _target.GetComponentInParent<Flickable>();
				
				if(f != null)
					f.Flick();
			}
		}
		else
		{
			Vector2 pos = GetSelectInputPosition();
			if(pos != _noInputPosition)
			{	
				_ray = m_camera.ScreenPointToRay(pos);
				// Picks only against the target's own layer, not m_layerMask, so the drag surface
				// cannot block the pick.
				LayerMask layerMask = LayerMask.GetMask(new string[]{LayerMask.LayerToName(_target.gameObject.layer)});
				if(Physics.Raycast(_ray, out _hit, float.MaxValue, layerMask))
				{
					// Another collider on that same layer in front of the target still blocks the
					// pick.
					if(_hit.collider == _target)
					{
						SelectTarget();
					}
				}
			}
		}
	}
	
	private void SelectTarget()
	{
		SelectedSignal.emit();
		
		// Keeps the grab point relative to the pivot so the target does not jump to centre on the
		// finger.
		if(m_offsetGrab)
			_offset = _hit.point - _target.transform.position;
		
		Flickable f = _target.GetComponent<Flickable>();
		if(f == null)
			f = _target.GetComponentInParent<Flickable>();
		
		if(f != null)
			f.StartDrag();
		
		// Set last, so the next FixedUpdate takes the drag branch.
		_targetIsSelected = true;
	}
	
	/// <summary>
	/// Virtual so subclasses can override release. It resets the position to the one recorded in
	/// Start or by the target setter.
	/// </summary>
	public virtual void DeselectTarget()
	{
		_targetIsSelected = false;
		if(m_resetPositionOnDeselect)
			_target.transform.position = _targetOriginalPosition;
		DeselectedSignal.emit();
	}
	
	/// <summary>
	/// Only a touch in its Began phase (this frame, or one that ran no fixed step) can select, so a
	/// finger sliding onto the target does not pick it up.
	/// </summary>
	private Vector2 GetSelectInputPosition()
	{
		// Reads and clears the stored position so one touch can select at most once.
		Vector2 pos = _beganPosition;
		_beganPosition = _noInputPosition;
		
		if(Input.touchCount > 0)
		{
			Touch t = Input.GetTouch(0);
			if(t.phase == TouchPhase.Began)
				pos = t.position;
		}
		
		return pos;
	}
	
	private Vector2 GetInputPosition()
	{
		// Unlike picking, any phase of the first touch counts here, so dragging continues until no
		// touch is reported.
		Vector2 pos = _noInputPosition;
		
		if(Input.touchCount > 0)
		{
			Touch t = Input.GetTouch(0);
			pos = t.position;
		}
		
		return pos;
	}
}
