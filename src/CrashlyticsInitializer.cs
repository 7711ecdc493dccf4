/*
 * Sets a static initialized flag one frame after the component starts. Three private helpers each
 * log a message and then raise a runtime exception: divide by zero, an out-of-range index, and a
 * null dereference.
 */
using UnityEngine;
using System.Collections;

public class CrashlyticsInitializer : MonoBehaviour {

	public static bool initialized = false;

	IEnumerator Start () 
	{
		// Start runs as a coroutine, so yielding null defers the flag to the next frame, and
		// scripts checking it in the same frame still see false.
		yield return null;

		initialized = true;
	}

	private void DivideByZero()
	{
		Debug.Log("CrashlyticsTest: Dividing by 0");	
		int x = 0;
		int y = 1/x;
		y-=y;
	}

	private void IndexOutOfRange()
	{
		Debug.Log("CrashlyticsTest: Array out-of-bounds");	
		int[] silly = {1, 2, 3, 4, 5};
		int z = silly[100];
		z-=z;
	}

	private void DereferenceNull()
	{
		Debug.Log("CrashlyticsTest: Loading non-existent resource and accessing null transform");	
		Object o = Resources.Load("DNE.asset");
		GameObject go = (GameObject)o;
		Transform t = go.transform;
		go.transform.LookAt(Vector3.zero);
		go.transform.position = t.position;
	}

}
