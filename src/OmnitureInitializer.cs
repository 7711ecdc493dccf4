using UnityEngine;

public class OmnitureInitializer : MonoBehaviour {
	
	/// <summary>
	/// This flag is never set in this class.
	/// </summary>
	public static bool initialized = false;
	
	void Start () 
	{	
		
	}
}
