using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the physics limbs' hinge springs toward the angles of the animated skeleton.
/// </summary>
public class StickmanPhysicsAnimation : MonoBehaviour
{
    public StickmanPhysicsController physicsController;
    public StickmanAnimationController animationController;
    public bool useWeaponIK = true;
    /// <summary>
    /// Hinge spring strength, one value per JointsFrequencyState.
    /// </summary>
    public float[] jointsFrequencies = { 100f, 10f };
    public JointsFrequencyState jointsFrequencyState;

    Dictionary<StickmanAnimationLimb, StickmanPhysicsLimb> connectedLimbs;

    public void Initialize()
    {
        physicsController.Initialize();
        connectedLimbs = StickmanSkeletonUtils.GetConnectedSpecializedLimbs(animationController, physicsController);
    }

    void Update()
    {
        if (connectedLimbs == null)
        {
            return;
        }
        float strength = jointsFrequencies[(int)jointsFrequencyState];
        foreach (var pair in connectedLimbs)
        {
            if (pair.Value == null || pair.Value.hj == null)
            {
                continue;
            }
            JointSpring spring = pair.Value.hj.spring;
            spring.spring = strength;
            spring.targetPosition = Mathf.DeltaAngle(0, pair.Key.GetLimbTransform().localRotation.eulerAngles.z);
            pair.Value.hj.spring = spring;
        }
    }

    public void PlayNonPhysicsAnimation(string name, float t)
    {
        animationController.animator.CrossFade(name, t);
    }

    /// <summary>
    /// The springs switch to the new state from the next Update; t is not used.
    /// </summary>
    public void PlayJointsFrequencyAnimation(JointsFrequencyState state, float t)
    {
        jointsFrequencyState = state;
    }
}
