/*
 * Rotates this object in local space through a list of sections in order, then calls Complete from
 * PlayAndComplete. Play resets the index. PlayNext applies each section's start rotation, tweens
 * to its end rotation and, on completion, calls itself for the next section.
 */
using UnityEngine;

public class TweenRotation : PlayAndComplete
{
	public bool 	m_playOnStart;

	private int 	_currentSection = 0;

	[SerializeField]
	private TweenRotationSection[] _sections;

	[System.Serializable]
	public class TweenRotationSection
	{
		public bool   		m_relativeStartRotation;
		public Vector3 		m_startRotation = new Vector3 ();

		public bool   		m_relativeEndRotation;
		public Vector3 		m_endRotation = new Vector3 ();

		public float  			m_animationTime = 1.0f;
		public LeanTweenType  	m_easeType = LeanTweenType.linear;
	}

	public TweenRotationSection[] Sections
	{
		get{ return _sections; }
	}

	private void Start()
	{
		if( m_playOnStart )
		{
			Play();
		}
	}

	public override void Play()
	{
		_currentSection = -1;
		PlayNext ();
	}

	private void PlayNext()
	{
		_currentSection++;
		if ( _currentSection < _sections.Length )
		{
			TweenRotationSection section = _sections[ _currentSection ];

			if(section.m_relativeStartRotation)
			{
				// A relative start adds Euler angles to the current rotation: a current (0,90,0)
				// plus (0,45,0) starts the section at (0,135,0).
				transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles + section.m_startRotation);
			}
			else
			{
				transform.localRotation  = Quaternion.Euler(section.m_startRotation);
			}

			Vector3 endRotation;
			if(section.m_relativeEndRotation)
			{
				// A relative end is measured from the start rotation just applied, not from the
				// rotation before this section.
				endRotation = transform.localRotation.eulerAngles + section.m_endRotation;
			}
			else
			{	
				endRotation = section.m_endRotation;
			}

			// A zero time sets the end rotation at once and moves to the next section within the
			// same call.
			if( section.m_animationTime != 0 )
			{
				LeanTween.rotateLocal( this.gameObject, endRotation, section.m_animationTime )
						.setEase( section.m_easeType )
						.setOnComplete( PlayNext );
			}
			else
			{
				transform.localRotation = Quaternion.Euler( endRotation );
				PlayNext ();
			}
		}
		else
		{
			Complete();
		}
	}

	private void OnDrawGizmos()
	{
		if( _sections != null )
		{
		}
	}
}
