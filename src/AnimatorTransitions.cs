/// <summary>
/// Whether a StateMachineBehaviour acts when its state is entered or exited.
/// </summary>
public enum AnimatorTransitions
{
	Enter,
	Exit,
}
