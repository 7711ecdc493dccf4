/*
 * Base for wipeable regions holding texture coordinates and the collider cached in Awake; each
 * assignment of true to wiped emits WipedSignal, even repeated ones.
 */
using UnityEngine;
using com.bravavel.util;

[RequireComponent(typeof(Collider))]
public abstract class WipeSection : MonoBehaviour 
{
	public Collider Collider { get; private set; }
	
	public Signal WipedSignal = new Signal();
	
	public int m_textureX;
	public int m_textureY;

	private bool _wiped;
	
	public bool wiped
	{
		get { return _wiped; }
		set
		{
			_wiped = value;
			
			if (_wiped)
			{
				WipedSignal.emit();
			}
		}
	}
	
	private void Awake()
	{
		Collider = GetComponent<Collider>();	
	}
}
