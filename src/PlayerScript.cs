/*
 * Turns the object about the vertical axis at 270 degrees per second, steered by touch position or
 * the horizontal input axis.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour {
    float yaw;
    
    float speed = 270f;

    void Start () {
        yaw = 90f;
    }
    
	void Update () {
        int direction = 0;
        if (Input.touchCount > 0) {
            // Only the most recent touch counts, and the screen half it falls in picks the turn
            // direction.
            Touch newestTouch = Input.touches[Input.touchCount - 1];
            if (newestTouch.position.x < Screen.width / 2) direction = -1; else direction = 1;
            yaw += direction * speed * Time.deltaTime;
        }
            else
        {
            yaw += Input.GetAxis("Horizontal") * speed * Time.deltaTime;
        }

        transform.rotation = Quaternion.Euler(0, yaw, 0);
    }
}
