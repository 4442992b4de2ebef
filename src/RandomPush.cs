/*
 * Nudges the object in a random horizontal direction every one to three seconds, adding a
 * Rigidbody and a small sphere collider if it has none.
 */
using UnityEngine;

public class RandomPush : MonoBehaviour
{
    public float nextPush;

    // Start is called before the first frame update
    void Start()
    {
        // The integer Range excludes 4, so the wait is 1, 2 or 3 seconds.
        this.nextPush = UnityEngine.Random.Range(1,4);

        if (this.GetComponent<Rigidbody>() == null)
        {
            this.gameObject.AddComponent<Rigidbody>();
            this.gameObject.AddComponent<SphereCollider>().radius = 0.05f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        this.nextPush -= Time.deltaTime;
        if (this.nextPush < 0)
        {
            this.nextPush = UnityEngine.Random.Range(1,4);
            this.GetComponent<Rigidbody>().AddForce(UnityEngine.Random.Range(-10f,10f), 0, UnityEngine.Random.Range(-10f,10f), ForceMode.Force);
        }
    }
}
