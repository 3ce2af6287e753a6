/*
 * Carries one circular saw hit: its damage and the Collision it came from.
 */
using UnityEngine;

public class CircularSawCollisionArgs
{
    public float damage;
    public Collision collision;
}
