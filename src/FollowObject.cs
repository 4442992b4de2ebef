/*
 * Keeps this object at its starting offset from the target, easing toward that spot in LateUpdate.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
    public GameObject target;
    public Vector3 offset;
    public float lerpSpeed;
    public bool hit;

    // Start is called before the first frame update
    void Start()
    {
        this.offset = this.target.transform.position - this.transform.position;
    }
 
    void LateUpdate() {
        // lerpSpeed weights the current position, so 0.9 closes 10% of the gap per frame.
        this.transform.position = Vector3.Lerp(this.target.transform.position - this.offset, this.transform.position, this.lerpSpeed);
    }
}
