/// <summary>
/// Two directions, Left valued 0 and Right valued 1.
/// </summary>
public enum WaveDirectionEnum
{
	Left,
	Right,
}
