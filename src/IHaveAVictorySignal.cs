using com.bravavel.util;

/// <summary>
/// Something that emits VictorySignal when the player wins; LoadSceneOnVictory listens for it.
/// </summary>
public interface IHaveAVictorySignal
{
	Signal VictorySignal { get; }
}
