/*
 * Moves an object along an ordered array of segment objects with one tween per segment, hiding
 * each segment once reached. Setting PercentComplete picks a destination index, then
 * AnimateToNextSegment and ArrivedAtSegment call each other until it is reached; arriving past the
 * last segment emits finalSegmentReachedSignal.
 */
using UnityEngine;
using com.bravavel.util;

public class PathSegmentFollower : MonoBehaviour
{
	protected float _percentComplete;
	public float PercentComplete
	{
		get { return _percentComplete; }
		set { 
				_percentComplete = value;
				// Example: 10 segments and 0.34 give RoundToInt(3.4) = 3, so segments 0 to 2 are
				// visited. While a tween runs only the destination changes and ArrivedAtSegment
				// picks it up; a lower value never moves the object back.
				_segmentIndexDestination = Mathf.RoundToInt(_percentComplete * m_pathSegments.Length);

				if (_isAnimating)
				{
					return;
				}

				if (_segmentActualIndex < _segmentIndexDestination)
				{
					AnimateToNextSegment();
				}
		}
	}

	public GameObject[] m_pathSegments;
	public GameObject m_objectToAnimate;
	public float m_animationTimeBetwenSegments = 0.1f;
	public float m_rotationOffset;
	public Signal finalSegmentReachedSignal = new Signal();
	
	protected int _segmentIndexDestination;
	protected int _segmentActualIndex;
	
	//
	// No Setter, read only
	//
	protected bool _isAnimating;
	public bool isAnimating
	{
		get { return _isAnimating; }
	}

	public int currentSegmentIndex
	{
		get { return _segmentActualIndex;  }
	}
	
	protected virtual void AnimateToNextSegment()
	{
		_isAnimating = true;
		LeanTween.move(m_objectToAnimate,
					   m_pathSegments[_segmentActualIndex].transform.position,
					   m_animationTimeBetwenSegments).setOnComplete(ArrivedAtSegment);

		// Rotation lasts as long as the move but has no callback, so arrival is driven by the move
		// tween alone.
		LeanTween.rotateY(m_objectToAnimate,
					      m_pathSegments[_segmentActualIndex].transform.localEulerAngles.y + m_rotationOffset,
					      m_animationTimeBetwenSegments);
	}
	
	protected virtual void ArrivedAtSegment()
	{
		m_pathSegments[_segmentActualIndex].SetActive(false);
		_segmentActualIndex++;
		
		if (_segmentActualIndex < _segmentIndexDestination)
		{
			AnimateToNextSegment();
		}
		else
		{
			_isAnimating = false;
			if (_segmentActualIndex == m_pathSegments.Length)
			{
				ArrivedAtFinalSegment();
			}
		}
	}
	
	protected virtual void ArrivedAtFinalSegment()
	{
		finalSegmentReachedSignal.emit();
	}
}
