using UnityEngine;

public class PulseScript : MonoBehaviour {
	private float size;
	public float pulse;
	private float speed = 4;
	
	// Use this for initialization
	void Start () {
		// Fixed baseline; pulses never compound.
		size = camera.orthographicSize;
	}
	
	// Update is called once per frame
	void Update () {
		// Taps can push pulse past 0.75; clamping caps the zoom.
		pulse = Mathf.Clamp(pulse, 0, 0.75f);
		camera.orthographicSize = size - pulse;
		pulse = Mathf.Clamp(pulse - Time.deltaTime * speed, 0, 0.75f);
	}
	
	public void AddPulse(float p)
	{
		pulse += p;
	}
}
