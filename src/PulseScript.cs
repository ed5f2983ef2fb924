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
		// Decay can leave pulse negative; clamping restores zero.
		pulse = Mathf.Clamp(pulse, 0, 0.75f);
		camera.orthographicSize = size - pulse;
		pulse -= Time.deltaTime * speed;
	}
	
	public void AddPulse(float p)
	{
		pulse += p;
	}
}
