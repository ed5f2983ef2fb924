using UnityEngine;

public class PlayerScript : MonoBehaviour {
    float yaw;
    
    float speed = 270f;

    void Start () {
        yaw = 90f;
    }
    
	void Update () {
        int treffer = 0;
        if (Input.touchCount > 0) {
            // The newest touch decides the direction, so a later finger overrides an earlier one.
            Touch firstTouch = Input.touches[Input.touchCount - 1];
            if (firstTouch.position.x < Screen.width / 2) treffer = -1; else treffer = 1;
            yaw += treffer * speed * Time.deltaTime;
        }
            else
        {
            // Axis input applies only when there is no touch.
            yaw += Input.GetAxis("Horizontal") * speed * Time.deltaTime;
        }

        transform.rotation = Quaternion.Euler(0, yaw, 0);
    }
}
