/*
 * On each physics step inside the trigger, slows a rigidbody by drag and pulls it toward the
 * center with a force that grows with distance.
 */
using UnityEngine;

public class ForceFieldDrag : MonoBehaviour
{
    public float drag = 0.9f;
    public float pull = 1f;

    public void OnTriggerStay(Collider other)
    {
        var otherRb = other.GetComponent<Rigidbody>();
        otherRb.velocity *= this.drag;
        otherRb.AddForce((this.transform.position - otherRb.transform.position) * this.pull);
    }
}
