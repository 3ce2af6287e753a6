using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine, as a fresh host would, with repeatable randomness.</summary>
public abstract class HostTest
{
    protected const float Frame = 1f / 30;

    protected HostTest()
    {
        Engine.Reset();
        GameEvents.UnregisterAllEvents();
        Random.InitState(1);
    }

    /// <summary>Runs frames for about that many seconds of scaled time.</summary>
    protected static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f; t += Frame) Engine.Frame(Frame);
    }
}
