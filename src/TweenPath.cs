/*
 * Moves this object in local space through a list of sections, each running from a start point to
 * an end point, then calls Complete from PlayAndComplete. With m_curve off, PlayNext runs one
 * section at a time, and each tween's completion calls PlayNext again until the index passes the
 * end. With m_curve on, Play collects every start and end point into one array and moves along it
 * in a single tween lasting the sum of the section times. OnDrawGizmos draws each section in the
 * editor as two spheres joined by a line.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TweenPath : PlayAndComplete 
{
	public bool 	m_playOnStart;
	public bool 	m_curve;

	/// <summary>
	/// Index of the section now playing. It is -1 before the first section because PlayNext
	/// increments it before use.
	/// </summary>
	private int 	_currentSection = 0;

	[SerializeField]
	private TweenPathSection[] _sections;

	[System.Serializable]
	public class TweenPathSection
	{
		public bool   		m_relativeStartPosition;
		public Vector3 		m_startPosition = new Vector3 ();

		public bool   		m_relativeEndPosition;
		public Vector3 		m_endPosition = new Vector3 ();

		/// <summary>
		/// Seconds added per unit of distance travelled in the section, on top of m_animationTime.
		/// </summary>
		public float  		m_distanceScale;

		public float  		m_animationTime = 1.0f;

		public LeanTweenType  m_easeType = LeanTweenType.linear;
	}

	public TweenPathSection[] Sections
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

		if(m_curve)
		{
			List<TweenPathSection> sections = _sections.ToList();
			List<Vector3> points = new List<Vector3>();

			float time = 0;

			// The first relative start is measured from where the object stands now; each later
			// one is measured from the previous section's end.
			Vector3 lastEndPosition = transform.localPosition;

			foreach(TweenPathSection s in sections)
			{
				Vector3 startPosition;
				if(s.m_relativeStartPosition)
				{
					startPosition = lastEndPosition + s.m_startPosition;
				}
				else
				{
					startPosition = s.m_startPosition;
				}

				Vector3 endPosition;
				if(s.m_relativeEndPosition)
				{
					endPosition = startPosition + s.m_endPosition;
				}
				else
				{
					endPosition = s.m_endPosition;
				}

				points.Add( startPosition );
				points.Add (  endPosition );

				// Section time is m_animationTime plus distance times m_distanceScale: 1 + 4 × 0.5
				// = 3 seconds for a 4-unit section.
				time += s.m_animationTime + Vector3.Distance( startPosition, endPosition ) * s.m_distanceScale;
				lastEndPosition = endPosition;
			}

			// The whole path uses the first section's ease, so _sections needs at least one entry
			// here.
			LeanTween.moveLocal(this.gameObject, points.ToArray(), time)
					 .setEase( _sections[0].m_easeType )
					 .setOnComplete( Complete );

		}
		else
		{
			PlayNext ();
		}
	}

	private void PlayNext()
	{
		_currentSection++;
		if ( _currentSection < _sections.Length )
		{
			TweenPathSection section = _sections [_currentSection];

			if(section.m_relativeStartPosition)
			{
				// A relative start is an offset from the object's current position, which after
				// the first section is the previous section's end.
				transform.localPosition += section.m_startPosition;
			}
			else
			{
				transform.localPosition = section.m_startPosition;
			}

			Vector3 endPosition;
			if(section.m_relativeEndPosition)
			{
				endPosition = transform.localPosition + section.m_endPosition;
			}
			else
			{
				endPosition = section.m_endPosition;
			}

			float time = section.m_animationTime + Vector3.Distance( transform.localPosition, endPosition ) * section.m_distanceScale;

			// A zero-time section jumps straight to its end and moves on within the same call, so
			// a run of such sections finishes in one frame.
			if( time != 0 )
			{
				LeanTween.moveLocal( this.gameObject, endPosition, time )
					.setEase( section.m_easeType )
					.setOnComplete( PlayNext );
			}
			else
			{
				transform.localPosition = endPosition;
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
			foreach( TweenPathSection section in _sections )
			{
 				Gizmos.color = Color.yellow;

				Vector3 startPosition;
				if(section.m_relativeStartPosition)
				{
					// Relative starts are drawn from the object's current world position, not
					// chained from the previous section's end.
					startPosition = transform.position + section.m_startPosition;
				}
				else if ( transform.parent != null )
				{
					// Absolute points are local positions, so they are converted to world space
					// through the parent before drawing.
					startPosition = transform.parent.TransformPoint( section.m_startPosition );
				}
				else
				{
					startPosition = section.m_startPosition;
				}

				Gizmos.DrawSphere( startPosition, 0.05f );

				Vector3 endPosition;
				if(section.m_relativeEndPosition)
				{
					endPosition = startPosition + section.m_endPosition;
				}
				else if ( transform.parent != null )
				{
					endPosition = transform.parent.TransformPoint( section.m_endPosition );
				}
				else
				{
					endPosition = section.m_endPosition;
				}
 
				Gizmos.DrawSphere( endPosition, 0.05f);

				Gizmos.DrawLine( startPosition, endPosition );
			}
		}
    }
}
