/// <summary>
/// Serializable collision damage setting; Scenes sets the threshold to 5 for each stickman.
/// </summary>
[System.Serializable]
public class CollisionDamageParameters
{
    public float minCollisionDamageThreshold;
}
