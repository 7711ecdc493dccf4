using UnityEngine;
using com.bravavel.util;

/// <summary>
/// Steps through the flickables by index. For each one it plays that index's intro animation, and
/// when any intro completes it gives the current index's collider to the SelectAndDrag. When any of
/// m_playAndCompletes finishes, it freezes the current body and moves on. After the last flickable
/// it emits VictorySignal and disconnects every signal. All the arrays are indexed in parallel by
/// _currentFlickable, so they need matching order and enough entries.
/// </summary>
public class LostPenguinsFlickSwapper : VictorySignaller
{
	public SelectAndDrag m_selectAndDrag;
	public Flickable[] m_flickables;
	public PlayAndComplete[] m_playAndCompletes;
	public Collider[] m_colliders;
	public PlayAndComplete[] m_aniIns;
	
	private int _currentFlickable;
	private SignalConnection _signalConnection;
	protected Disposer _disposer;
	
	void Awake()
	{
		this._disposer = this.gameObject.AddComponent<Disposer>();
	}
	
	void Start()
	{
		this._currentFlickable = 0;
		foreach(PlayAndComplete p in this.m_aniIns)
		{
			this._disposer.connect(p.CompletedSignal,this.AniInComplete);
		}
		foreach(PlayAndComplete p in this.m_playAndCompletes)
		{
			this._disposer.connect(p.CompletedSignal,this.CycleFlickables);
		}
		this.m_aniIns[this._currentFlickable].Play();
	}
	
	void AniInComplete()
	{
		this.m_selectAndDrag.target = this.m_colliders[this._currentFlickable];
	}
	
	void CycleFlickables()
	{
		// Making the finished body kinematic stops physics from moving it. For example, with three
		// flickables the third completion raises the index to 3, which is not below Length, so
		// victory is emitted.
		this.m_flickables[this._currentFlickable].m_target.isKinematic = true;
		this._currentFlickable++;
		if (this._currentFlickable < this.m_flickables.Length)
		{
			this.m_selectAndDrag.target = this.m_colliders[this._currentFlickable];
			this.m_aniIns[_currentFlickable].Play();
		}
		else
		{
			this.VictorySignal.emit();
			this._disposer.dispose();
		}
	}
}
