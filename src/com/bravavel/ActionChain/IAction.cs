using UnityEngine;

namespace com.bravavel.ActionChain
{
	/// <summary>
	/// One step an ActionChain runs each frame. update returns less than zero while the action is
	/// running; zero or more once it has finished, that being the part of dt it used, so a Sequence
	/// hands the rest to the next action. An action must be able to run again after it finished.
	/// </summary>
	public interface IAction
	{
		float update( float dt, GameObject actor );
	}
}
