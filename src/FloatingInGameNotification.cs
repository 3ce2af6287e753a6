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
    Vector3 separation;

    /// <summary>
    /// The icon keeps the place it was summoned at, relative to target.
    /// </summary>
    void Start()
    {
        if (target != null)
        {
            separation = transform.position - target.position;
        }
        Destroy(gameObject, lifeTime);
    }

    /// <summary>
    /// Keeps beside target: offset in world axes, or in target's axes when local.
    /// </summary>
    void Update()
    {
        if (target != null)
        {
            transform.position = target.position + separation + (mode == TargetRelativeOffset.local ? target.rotation * offset : offset);
        }
    }
}
