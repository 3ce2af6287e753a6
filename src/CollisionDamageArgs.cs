/*
 * Carries a collision between objects a and b with its Collision data.
 */
using UnityEngine;

public class CollisionDamageArgs
{
    public GameObject a;
    public GameObject b;
    public Collision collision;
}
