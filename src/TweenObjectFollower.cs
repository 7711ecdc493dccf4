/*
 * Makes an object trail a target through a chain of short LeanTween moves: each tween heads for
 * the target's current position and starts the next when it completes, so the aim is refreshed
 * every m_timeBetweenTweenUpdates seconds.
 */
using UnityEngine;

public class TweenObjectFollower : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		if(m_objectToMove == null)
			m_objectToMove = gameObject;
	}

	public void StartFollowing()
	{
		Debug.Log ("TweenObjectFollower::StartFollowing() ");
		BeginNextTween();
	}

	public GameObject m_objectToMove;
	public Transform m_objectToFollow;
	public Transform m_rotationObjectToFollow;
	public float m_timeBetweenTweenUpdates = 0.1f;

	void BeginNextTween()
	{
		if(m_rotationObjectToFollow != null)
		{
			LeanTween.rotateY(m_objectToMove, m_rotationObjectToFollow.localEulerAngles.y, m_timeBetweenTweenUpdates);
		}

		LeanTween.move(m_objectToMove, m_objectToFollow.position, m_timeBetweenTweenUpdates).setOnComplete(BeginNextTween);
	}

	public void StopFollowing()
	{
		// Cancels all LeanTween tweens on the object, which ends the chain.
		LeanTween.cancel(m_objectToMove);
	}
}
