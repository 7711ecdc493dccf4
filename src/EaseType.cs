/// <summary>
/// Names the Ease functions for the inspector; AnimTransform.GetEaseFunction maps each to its
/// function.
/// </summary>
public enum EaseType
{
	linear = 0,
	quadIn,
	quadOut,
	quadInOut,
	cubeIn,
	cubeOut,
	cubeInOut,
	quartIn,
	quartOut,
	quartInOut,
	quintIn,
	quintOut,
	quintInOut,
	sineIn,
	sineOut,
	sineInOut,
	bounceIn,
	bounceOut,
	bounceInOut,
	circIn,
	circOut,
	circInOut,
	expoIn,
	expoOut,
	expoInOut,
	backIn,
	backOut,
	backInOut,
	elasticIn,
	elasticOut,
	elasticInOut,
}
