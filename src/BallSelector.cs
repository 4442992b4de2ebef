/*
 * Makes the selected ball bounce: every half second from Awake, a selected ball is launched upward
 * at velocity and snapped back over its start point on x and z.
 */
using UnityEngine;

public class BallSelector : MonoBehaviour
{
    public bool selected;
    public Transform prefab;
    public float velocity = 80;

    private Vector3 startPosition;

    private void Awake()
    {
        this.startPosition = this.transform.position;
        this.InvokeRepeating("RepeatingJump",0f,0.5f);
    }

    public void RepeatingJump()
    {
        this.Jump(this.velocity);
    }

    public void Jump(float velocity)
    {
        if (this.selected)
        {
            var rb = this.GetComponent<Rigidbody>();
            rb.velocity = Vector3.up * velocity;
            rb.position = new Vector3(this.startPosition.x, rb.transform.position.y, this.startPosition.z);
        }
    }
}
