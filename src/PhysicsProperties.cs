/*
 * Tuning asset that BallControl reads for the shot cap, shot scale, per-frame damping and gravity.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Golf Rush/Physics Properties")]
public class PhysicsProperties : ScriptableObject
{
    public float maxForce = 0.9f;
    public float forceFactor = 0.6f;
    public float slowDown = 0.98f;
    public float gravity = -9.81f;
}
