using UnityEngine;

public class FloatingInGameNotification : MonoBehaviour
{
    public enum TargetRelativeOffset
    {
        world,
        local
    }

    public float lifeTime = 1f;
    public Transform target;
    public Vector3 offset;
    public TargetRelativeOffset mode;

    void Start()
    {
        Destroy(gameObject, lifeTime);
    }

    /// <summary>
    /// Keeps beside target: offset in world axes, or in target's axes when local.
    /// </summary>
    void Update()
    {
        if (target != null)
        {
            transform.position = target.position + (mode == TargetRelativeOffset.local ? target.rotation * offset : offset);
        }
    }
}
