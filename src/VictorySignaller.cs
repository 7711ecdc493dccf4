/*
 * Abstract base that gives each subclass its own VictorySignal, created with the component.
 */
using UnityEngine;
using com.bravavel.util;

public abstract class VictorySignaller : MonoBehaviour, IHaveAVictorySignal 
{
	private Signal _victorySignal = new Signal();

	public Signal VictorySignal{ get { return _victorySignal; } }
}
