public interface IStickmanSkeletonHolder
{
    /// <summary>
    /// StickmanPhysicsController returns its physicsLimbs array itself.
    /// </summary>
    StickmanSkeletonLimb[] GetSkeletonLimbs();
}
