/*
 * Counts colliders currently inside this trigger from zero on each enable, emitting
 * NoCollidersSignal whenever an exit brings the count back to zero.
 */
using UnityEngine;
using com.bravavel.util;

[RequireComponent(typeof(Collider))]
public class CurrentTriggerCounter : MonoBehaviour {
	public Signal NoCollidersSignal = new Signal();
	
	public int Count { get; private set; }
	
	void OnEnable()
	{
		Count = 0;		
	}
	
	void OnTriggerEnter( Collider other )
	{
		Count++;
	}
	
	void OnTriggerExit( Collider other )
	{
		Count--;
		
		if( Count == 0 )
			NoCollidersSignal.emit();
	}
}
