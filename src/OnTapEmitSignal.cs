/*
 * Emits this GameObject through tappedSignal whenever the object's collider is clicked or tapped.
 */
using UnityEngine;
using com.bravavel.util;

public class OnTapEmitSignal : MonoBehaviour 
{
	public Signal<GameObject> tappedSignal = new Signal<GameObject>(null);

	void OnMouseDown()
	{
		tappedSignal.emit(gameObject);
	}
}
