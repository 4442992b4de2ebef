/*
 * Drives the player ball. It spawns the chosen ball model, turns a drag that starts on the ball
 * into a shot, damps motion each frame, and sends the ball back to its start when it falls too
 * low. Each shot outside replay is stored in a Replay, and StartReplay makes Update fire those
 * shots again at their recorded spacing. Mouse input is read in the editor and touch input
 * elsewhere. Both feed HandleSlingShot, which sets the static dragging flag that Rotator checks
 * before turning the camera.
 */
using System;
using UnityEngine;

public class BallControl : MonoBehaviour
{
    public PhysicsProperties physics;
    public Transform cameraTransform;

    private Rigidbody rb;

    public Vector3 shootDirection;
    /// <summary>
    /// World y below which Update fades the screen and resets the ball to its start.
    /// </summary>
    public static float RESET_HEIGHT = -2f;

    public Vector3 lastShotPosition;
    public Vector3 startPosition;

    public Transform cameraPivot;
    public Quaternion cameraPivotStartRotation;

    public LineRenderer powerLine;
    public float minTrailSpeed;
    /// <summary>
    /// Static, so it is shared by every instance and read by Rotator; it stays true from a press on
    /// the ball until release.
    /// </summary>
    public static bool dragging = false;

    public TrailRenderer trail;

    /// <summary>
    /// True while the ball touches nothing; the collision callbacks flip it so smoke and the hit
    /// sound play only on a fresh landing.
    /// </summary>
    private bool isFlying = true;

    public ParticleSystem smoke;

    public bool isInReplayMode;
    private int replayStep;
    private float replayStartTime;
    private float replayLastShotTime;
    private float nextShotTime;

    private Replay replay = new Replay();

    public AudioManager audioManager;

    public Animator fadeEffect;

    private void Start()
    {
        this.lastShotPosition = this.transform.position;
        this.startPosition = this.transform.position;

        this.cameraPivotStartRotation = this.cameraPivot.rotation;
        this.rb = this.GetComponent<Rigidbody>();

        this.powerLine = this.GetComponent<LineRenderer>();
        this.powerLine.enabled = false;

        this.trail = this.GetComponentInChildren<TrailRenderer>();

        // Check for all children and destroy them
        foreach (Transform child in this.transform) {
            // Clears any ball model already under this object before the selected prefab is added
            // as a child.
            Destroy(child.gameObject);
        }

        // Instantiate the player ball
        var playerBall = Instantiate(GameManager.Instance.playerBallPrefab, this.transform);
        playerBall.transform.position = this.transform.position;
        playerBall.transform.localScale = new Vector3(10,10,10);

        this.audioManager.PlayDelayed("level_start", 0.2f);
    }

    public void Shoot(Vector3 velocity)
    {
        // Playback also goes through Shoot, so recording is skipped then to keep the replay from
        // growing while it plays.
        if (!this.isInReplayMode)
        {
            this.replay.Record(
                this.transform.position,
                velocity,
                Time.timeSinceLevelLoad
            );
        }

        this.lastShotPosition = this.transform.position;
        // The stored velocity is the unscaled one, so replaying it through this line gives the
        // same launch speed.
        this.rb.velocity = velocity * this.physics.forceFactor;
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (this.isFlying)
        {
            this.smoke.Play();
            this.audioManager.Play("button_click2");
        }

        this.isFlying = false;
    }

    public void OnCollisionExit(Collision collision)
    {
        this.isFlying = true;
    }

    private void Update()
    {
        // Teleport on reach certain height
        if (this.transform.position.y < RESET_HEIGHT)
        {
            this.fadeEffect.Play("FadeIn");
            this.ResetBall();
        }

        if (this.isInReplayMode)
        {
            if (this.nextShotTime <= Time.timeSinceLevelLoad)
            {
                Debug.Log($"Shooting replay step {this.replayStep}");
                this.transform.position = this.replay.positions[this.replayStep];
                this.Shoot(this.replay.velocities[this.replayStep]);
                this.replayLastShotTime = Time.timeSinceLevelLoad;
                this.replayStep++;

                // Check if this is the last shot of the replay
                if (this.replayStep == this.replay.positions.Count)
                {
                    Debug.Log("Disabling Replay mode");
                    this.isInReplayMode = false;
                    this.replayStep = 0;
                }
                else
                {
                    var prevTimestamp = this.replayStep == 0
                        ? this.replay.timestamps[this.replayStep] - 2
                        : this.replay.timestamps[this.replayStep - 1];
                    
                    // The next shot time is this shot's real time plus the recorded gap; e.g.
                    // stamps of 5.0 and 8.5 s, with step 0 fired at 20 s, put step 1 at 20 + 3.5 =
                    // 23.5 s.
                    this.nextShotTime = this.replayLastShotTime +
                        this.replay.timestamps[this.replayStep] - prevTimestamp;
                }
            }

            Debug.Log($"[STEP {this.replayStep}] {Time.timeSinceLevelLoad}" +
                $"[LAST_SHOT {this.replayLastShotTime}]" +
                $"[NEXT {this.nextShotTime}]");
        }

        // Simple drag to make the ball stop. This simulates the "rolling in a field" effect
        Physics.gravity = new Vector3(0, this.physics.gravity, 0);
        // Damping is applied per frame, so it follows the frame rate: with slowDown 0.98 at 60
        // fps, speed after one second is 0.98^60 ≈ 0.30 of its start.
        this.rb.velocity *= this.physics.slowDown;
        this.rb.angularVelocity *= this.physics.slowDown;

        if (GameManager.IsEditor())
        {
            // Handle the mouse
            var fire1 = Mathf.Approximately(Input.GetAxis("Fire1"), 1f);
            var touchPosition = (Vector2) Input.mousePosition;

            this.HandleSlingShot(fire1, touchPosition);
        }
        else
        {
            // Handle mobile Touch
            var fire1 = Input.touchCount > 0 &&
                (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary);
            
            var touchPosition = Input.touchCount > 0 ? Input.GetTouch(0).position : Vector2.zero;

            this.HandleSlingShot(fire1, touchPosition);
        }
    }

    public void HandleSlingShot(bool fire1, Vector2 touchPosition)
    {
        if (dragging)
        {
            this.powerLine.enabled = true;

            if (fire1)
            {
                // Projects the pointer onto a horizontal plane at ball height, so the pull is
                // measured flat even when the camera is tilted.
                Plane p = new Plane(Vector3.up, this.transform.position);
                Ray ray = Camera.main.ScreenPointToRay(touchPosition);
                float len = 0f;
                if (p.Raycast(ray, out len))
                {
                    Vector3 point = ray.GetPoint(len);

                    // Making the line
                    Vector3[] positions = new Vector3[2];
                    // Points from the pointer back to the ball, so pulling away from the target
                    // shoots toward it, as with a slingshot.
                    this.shootDirection = transform.position - point;
                    // Caps the pull length; e.g. maxForce 0.9 and a pull of 3 scale the vector to
                    // length 0.9 and move the line's end to that distance from the ball.
                    if (this.shootDirection.magnitude > this.physics.maxForce)
                    {
                        this.shootDirection = this.shootDirection.normalized * this.physics.maxForce;
                        point = this.transform.position - this.shootDirection;
                    }

                    positions[0] = this.transform.position;
                    positions[1] = point;
                    this.powerLine.SetPositions(positions);
                }
            }

            // Mouse Button Up
            if (!fire1)
            {
                dragging = false;
                this.powerLine.enabled = false;
                // Releases under 0.1 are ignored; a full 0.9 pull gives 0.9 × 50 = 45, which Shoot
                // scales by forceFactor 0.6 to a launch speed of 27.
                if (this.shootDirection.magnitude > 0.1)
                {
                    this.audioManager.Play("shoot1");
                    this.Shoot(this.shootDirection * 50);
                }
            }
        }
        else
        {
            this.powerLine.enabled = false;

            //Mouse Button Down
            if (fire1)
            {
                Ray rayLookingAt = Camera.main.ScreenPointToRay(touchPosition);
                RaycastHit hit;
                // Only colliders on layer 8 are hit, and a drag starts only if the hit object is
                // named Ball.
                int layerMask = 1 << 8; // CLICKABLE
                if (Physics.Raycast(rayLookingAt, out hit, Mathf.Infinity, layerMask))
                {
                    if (hit.transform.name == "Ball")
                    {
                        dragging = true;
                        // A new drag starts with no pull, so a tap does not fire the previous shot again.
                        this.shootDirection = Vector3.zero;
                    }
                    else
                    {
                        dragging = false;
                    }
                }
            }
        }
    }

    public void ResetBall()
    {
        this.audioManager.Play("failure");

        // Cancels playback so the reset is not followed by more replayed shots.
        this.isInReplayMode = false;
        this.ResetRigidbody();
    }

    public void ResetRigidbody()
    {
        this.transform.position = this.startPosition;
        this.cameraPivot.rotation = this.cameraPivotStartRotation;
        this.rb.angularVelocity = Vector3.zero;
        this.rb.velocity = Vector3.zero;
    }

    public void StartReplay()
    {
        Debug.Log($"Enabling Replay Mode");

        // Does nothing while already replaying or if no shot has been recorded.
        if (this.isInReplayMode || this.replay.positions.Count == 0)
        {
            return;
        }

        this.isInReplayMode = true;
        this.ResetRigidbody();

        this.replayStep = 0;
        this.replayStartTime = Time.timeSinceLevelLoad;
        // The first replayed shot fires two seconds after the reset.
        this.nextShotTime = Time.timeSinceLevelLoad + 2;
    }
}
