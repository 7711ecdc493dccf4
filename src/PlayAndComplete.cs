using UnityEngine;

using com.bravavel.util;

/// <summary>
/// Base for playable steps: subclasses implement Play and call Complete, which emits
/// CompletedSignal for anything waiting on the step.
/// </summary>
public abstract class PlayAndComplete : MonoBehaviour, IPlayAndComplete
{
	private Signal _completedSignal = new Signal(null);
	public Signal CompletedSignal {
		get {
			return _completedSignal;
		}
	}
	
	public abstract void Play();
		
	protected virtual void Complete() {
		CompletedSignal.emit();
	}
	
	/// <summary>
	/// Stop emits completion only when asked to; subclasses add their own halting.
	/// </summary>
	public virtual void Stop(bool triggerComplete = false)
	{
		if (triggerComplete) {
			Complete();
		}
	}
}
