/*
 * When any collider enters its trigger, tweens this object's local Y to -1 over one second at a
 * linear rate.
 */
using UnityEngine;

public class DeepSnowPathPoint : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	public void OnTriggerEnter(Collider collision)
	{
		Debug.Log("POINT COLLIDED");

		LeanTween.moveLocalY(transform.gameObject , -1, 1f).setEase(LeanTweenType.linear);
	}
}
