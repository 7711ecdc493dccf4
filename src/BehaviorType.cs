/// <summary>
/// The behavior AnimTransform builds for an animated value.
/// </summary>
public enum BehaviorType
{
	Tween = 0,
	Sine = 1,
}
