using UnityEngine;

public class Rotator : MonoBehaviour
{
	public float horizontalSpeedMouse = 2.0F;
	public float horizontalSpeedTouch = 0.2F;

    // Update is called once per frame
    void Update()
    {
        // Aiming takes priority, so the camera does not rotate while a shot is being dragged.
        if (BallControl.dragging)
        {
            return;
        }

        // Touch handler
        if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);

			if (touch.phase == TouchPhase.Moved)
			{
				// Get movement of the finger since last frame
				var touchDeltaPosition = touch.deltaPosition * this.horizontalSpeedTouch;
				// Only horizontal finger movement rotates, around y. At 0.2, a 100-pixel swipe
				// turns 20°.
				this.transform.Rotate(0, touchDeltaPosition.x, 0);
			}
		}

        // Mouse handler
		if (GameManager.IsEditor() && Mathf.Approximately(Input.GetAxis("Fire1"), 1f)) {
			// In the Editor, held mouse movement rotates by 2° per unit of Mouse X.
			float rotation = this.horizontalSpeedMouse * Input.GetAxis("Mouse X");
			transform.Rotate(0f, rotation, 0f);
		}
    }

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log(collision);
    }
}
