/// =========================================
/// IBehavior
/// =========================================
namespace com.bravavel.Animation{
/// <summary>
/// Drives an AnimatedFloat: update advances by dt and returns the new value; once isComplete is
/// true the AnimatedFloat drops the behavior.
/// </summary>
public interface IBehavior
{
    float update(float dt);
    bool isComplete();
}
}
