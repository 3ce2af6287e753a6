using UnityEngine;

public class SlowmotionManager : SinglentonMonoBehaviour<SlowmotionManager>
{
    public void StopSlowmotion()
    {
        // A timeScale of 1 runs the game at real-time speed.
        Time.timeScale = 1f;
    }
}
