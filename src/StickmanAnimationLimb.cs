/// <summary>
/// An animation-side skeleton limb with nothing beyond its base class.
/// </summary>
public class StickmanAnimationLimb : StickmanSkeletonLimb
{
}
