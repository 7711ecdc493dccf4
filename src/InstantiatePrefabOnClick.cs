/*
 * Spawns m_prefab where a ray from m_camera through a new touch first hits a collider in
 * m_layerMask, and emits the spawned object on InstantiatedSignal. Each frame Update asks
 * GetInputPosition for a screen point. That point is the _noInputPosition sentinel unless the
 * first touch began this frame.
 */
using UnityEngine;
using com.bravavel.util;

public class InstantiatePrefabOnClick : MonoBehaviour 
{
	public Signal<GameObject> InstantiatedSignal = new Signal<GameObject>();
	
	public Camera m_camera;
	public GameObject m_prefab;

	public LayerMask m_layerMask;
	public bool m_disableOnOldDevices = true;

	private RaycastHit _hit;
	private Ray _ray;
	/// <summary>
	/// Sentinel for no new touch, compared by value in Update.
	/// </summary>
	private Vector2 _noInputPosition = new Vector2(float.MinValue, float.MinValue);

	void Awake()
	{
		if(m_disableOnOldDevices)
		{
		}
	}//..	Awake

	// Update is called once per frame
	void Update () 
	{
		if(GlobalSettings.isPaused._)
		{
			return;
		}

		Vector2 inputPosition = GetInputPosition();
		
		if(inputPosition != _noInputPosition)
		{
			_ray = m_camera.ScreenPointToRay(inputPosition);
			if(Physics.Raycast(_ray, out _hit, float.MaxValue, m_layerMask))
			{
				InstantiatedSignal.emit(Instantiate(m_prefab, _hit.point, m_prefab.transform.rotation) as GameObject);
			}
		}
	}

	private Vector2 GetInputPosition()
	{
		Vector2 inputPosition = _noInputPosition;
		
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			
			if(touch.phase == TouchPhase.Began)
			{
				inputPosition = touch.position;
			}
		}

		return inputPosition;
	}//..	END GetInputPosition
}
