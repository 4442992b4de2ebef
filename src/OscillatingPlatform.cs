using UnityEngine;

public class OscillatingPlatform : MonoBehaviour
{
    private Rigidbody rb;

    private Vector3 initialPosition;

    // Start is called before the first frame update
    void Start()
    {
        this.rb = this.GetComponent<Rigidbody>();
        this.initialPosition = this.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Swings ±1 unit along z around its start, with a period of 2π s (about 6.3 s).
        // MovePosition moves it through the physics engine.
        this.rb.MovePosition(new Vector3(initialPosition.x, initialPosition.y, initialPosition.z + Mathf.Cos(Time.time)));
    }
}
