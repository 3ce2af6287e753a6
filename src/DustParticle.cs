/*
 * Destroys its object lifeTime seconds after Start, 1 second by default.
 */
using UnityEngine;

public class DustParticle : MonoBehaviour
{
    public float lifeTime = 1f;

    void Start()
    {
        Destroy(gameObject, lifeTime);
    }
}
