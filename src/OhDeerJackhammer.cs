/*
 * Turns the jackhammer about the vertical axis to face whichever ice object is clicked, at
 * m_turnSpeed degrees per second in Update. HandleClick sets the target and the rubble turn bools;
 * on arrival, TurnComplete clears them and sets the Jackhammer bool.
 */
using UnityEngine;
using com.bravavel.util;

public class OhDeerJackhammer : MonoBehaviour 
{
	public float m_turnSpeed = 180.0f;
	
	private Quaternion _targetRotation;
	private bool _rotating;
	
	public Animator m_rubble;
	public Animator m_jackhammer;
	
	public OnMouseDownSignal[] m_ice;
	
	private Disposer _disposer;
	
	void Awake()
	{
		_disposer = this.gameObject.AddComponent<Disposer>();
		
		foreach(OnMouseDownSignal ice in m_ice)
		{
			_disposer.connect(ice.ClickedExtraSignal, HandleClick);
		}
	}//..	END Awake
	
	void Start()
	{
		// The target starts at the current rotation, so Update does nothing until a click.
		_targetRotation = this.transform.rotation;
	}//..	END Start
	
	void Update()
	{
		if(this.transform.rotation != _targetRotation || _rotating)
		{
			// At 180 degrees per second, a 90 degree turn takes 0.5 s. Unity's quaternion equality
			// is approximate, so arrival is caught without an exact float match.
			this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, _targetRotation, m_turnSpeed * Time.deltaTime);
			
			if(this.transform.rotation == _targetRotation)
			{
				TurnComplete();
				_rotating = false;
			}
		}
	}//..	END Update
	
	private void HandleClick(OnMouseDownSignal signaller)
	{
		Vector3 direction = signaller.transform.position - this.transform.position;
		// The height difference is dropped so the turn is yaw only.
		direction.y = 0;
		Quaternion rot = Quaternion.LookRotation(direction);
		
		if(rot != _targetRotation)
		{
			// The change in angle is taken the short way round, as RotateTowards turns, so a turn
			// across 0 degrees picks the matching animation.
			if((rot.eulerAngles.y - this.transform.rotation.eulerAngles.y + 360f) % 360f > 180f)
			{
				// With a current yaw of 350 and a target of 10, (10 - 350 + 360) % 360 = 20 is not
				// over 180, so the else branch sets TurningLeft; a target of 300 gives 310 and
				// lands here.
				m_rubble.SetBool("TurningRight", true);
				m_rubble.SetBool("TurningLeft", false);
			}
			else
			{
				m_rubble.SetBool("TurningRight", false);
				m_rubble.SetBool("TurningLeft", true);
			}
			
			_targetRotation = rot;
		}
		
		// Set even for the same target, so clicking the current ice again makes the next Update
		// call TurnComplete again.
		_rotating = true;
	}//..	END HandleClick
	
	private void TurnComplete()
	{
		m_rubble.SetBool("TurningLeft", false);
		m_rubble.SetBool("TurningRight", false);
		
		m_jackhammer.SetBool("Jackhammer", true);
	}//..	END TurnComplete
}//..	END OhDeerJackhammer
