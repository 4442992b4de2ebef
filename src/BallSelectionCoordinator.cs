/*
 * Lets the player pick a ball by tapping or clicking a selector ball in the scene, stores the
 * choice in PlayerPrefs and hands the matching prefab to GameManager for BallControl to spawn. The
 * saved name is restored at start, and selection flags are applied again every frame.
 */
using UnityEngine;

public class BallSelectionCoordinator : MonoBehaviour
{
    public static string SELECTED_BALL_KEY = "selectedBall";

    public string selectedBall;

    private BallSelector[] balls;

    public void Start()
    {
        this.balls = FindObjectsOfType<BallSelector>();
        // Falls back to SelectBall01 when nothing has been saved yet.
        this.selectedBall = PlayerPrefs.GetString(SELECTED_BALL_KEY, "SelectBall01");
        this.SetBallSelection(this.selectedBall);
    }

    private void Update()
    {
        var fire1 = false;
        Vector2 touchPosition = Vector2.zero;

        // In the editor a held button counts on every frame; on devices only the frame a touch
        // begins counts.
        if (GameManager.IsEditor() && Mathf.Approximately(Input.GetAxis("Fire1"), 1f)) {
            touchPosition = Input.mousePosition;
            fire1 = true;
        }
        // Check for touch input
        else if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                touchPosition = touch.position;
                fire1 = true;
            }
        }

        if (fire1)
        {
            Ray rayLookingAt = Camera.main.ScreenPointToRay(touchPosition);
            RaycastHit hit;
            if (Physics.Raycast(rayLookingAt, out hit))
            {
                // Check if it is a Ball
                var target = hit.collider.gameObject;
                var targetName = target.name;

                // Any hit whose name contains SelectBall is taken as a choice.
                if (targetName.Contains("SelectBall"))
                {
                    this.selectedBall = targetName;
                    PlayerPrefs.SetString(SELECTED_BALL_KEY, targetName);
                }
            }
        }

        this.SetBallSelection(this.selectedBall);
    }

    public void SetBallSelection(string selectedBall)
    {
        foreach (var ball in this.balls)
        {
            ball.selected = false;
            
            // The name must match exactly; if none does, no ball is marked and the prefab stays as
            // it was.
            if (ball.gameObject.name.Equals(selectedBall))
            {
                ball.selected = true;
                GameManager.Instance.playerBallPrefab = ball.prefab;
            }
        }
    }
}
