/*
 * Stores shots as three parallel lists that Record keeps the same length; index i holds the ball
 * position, unscaled velocity and level time of one shot.
 */
using System.Collections.Generic;
using UnityEngine;

public class Replay
{
    public List<Vector3> positions;
    public List<Vector3> velocities;
    public List<float> timestamps;

    public Replay()
    {
        this.positions = new List<Vector3>();
        this.velocities = new List<Vector3>();
        this.timestamps = new List<float>();
    }

    public void Record(Vector3 position, Vector3 velocity, float timestamp)
    {
        this.positions.Add(position);
        this.velocities.Add(velocity);
        this.timestamps.Add(timestamp);
    }
}
