/*
 * Ends a level: the first Ball to enter the trigger plays a sound and particles, hides the ball
 * mesh and schedules a random level, while the camera eases outward.
 */
using UnityEngine;

public class Hole : MonoBehaviour
{
    public static bool ballInHole = false;

    public Vector3 initialCameraPosition;
    private ParticleSystem particles;
    public AudioManager audioManager;

    // Start is called before the first frame update
    void Start()
    {
        // The flag is static, so it is cleared each time a level's Hole starts.
        Hole.ballInHole = false;
        this.initialCameraPosition = Camera.main.transform.localPosition;

        this.particles = this.GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        var factor = Hole.ballInHole ? 4 : 1;
        // Moves 10% of the way per frame toward the starting position, or toward four times it
        // once the ball is in.
        Camera.main.transform.localPosition = Vector3.Lerp(this.initialCameraPosition * factor, Camera.main.transform.localPosition, 0.9f);
    }

    public void OnTriggerEnter(Collider other)
    {
        if (!Hole.ballInHole && other.name == "Ball")
        {
            this.audioManager.Play("yipee");
            this.particles.Play();
            Hole.ballInHole = true;
            
            var renderer = other.GetComponentInChildren<MeshRenderer>();
            renderer.enabled = false;

            // A random level loads 3 s later.
            this.Invoke("LoadRandomLevel", 3);
        }
    }

    public void LoadRandomLevel()
    {
        GameManager.Instance.LoadRandomLevel();
    }
}
