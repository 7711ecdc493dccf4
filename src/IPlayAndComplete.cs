using com.bravavel.util;

/// <summary>
/// Something that can be played and emits CompletedSignal once it has finished.
/// </summary>
public interface IPlayAndComplete
{
	Signal CompletedSignal { get; }

	void Play();
}
