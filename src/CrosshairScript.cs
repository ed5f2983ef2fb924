/*
 * Keeps a pulsing, spinning marker above the column that the constructor reports, and moves it
 * whenever that column changes during play. It deactivates itself once the gate counter passes
 * three.
 */
using UnityEngine;

public class CrosshairScript : MonoBehaviour {

	private float startScale;
	private float timer;
	
	private int column;
	
	private float rotationSpeed = 15f;
	private float pulseDistance = 0.1f;

	private Vector3 scale;
	private Vector3 rotation;
	
	private GameObject constructor;

	void Awake () {
		timer = 0f;
		startScale = transform.localScale.x;
		constructor = GameObject.FindGameObjectWithTag ("Constructor");
	}
	
	void Update () {

		if (GameManagerScript.currentGate > 3)
		{
			gameObject.SetActive(false);
		}

		if(GameManagerScript.gameInProgress)
		{
			int currentColumn = constructor.GetComponent<ConstructorScript>().GetCurrentColumn();
			if (currentColumn != column)
			{
				column = currentColumn;
				
				// The angle points at the middle of the column's wedge. For example, with 6 sides
				// and column 2 it is 60 × 2.5 = 150°, applied to the offset (1.2, 3.6, 0).
				Vector3 newPosition = Quaternion.Euler(0f, 360f/GameManagerScript.sides * (column + 0.5f),0f) * ((Vector3.right + 3f * Vector3.up)*1.2f);
				transform.position = newPosition;
			}
		}
		
		timer += Time.deltaTime;
		
		// Scale swings between startScale − 0.1 and startScale + 0.1, repeating every 2 seconds.
		float tmpScale = startScale + pulseDistance * Mathf.Sin(Mathf.PI * timer );
		scale = new Vector3(tmpScale,1f,tmpScale);
		transform.localScale = scale;
		
		transform.Rotate(new Vector3(0f,Time.deltaTime * rotationSpeed,0));
	}
	
	void OnEnable()
	{
		// Starts collapsed. The next Update restores the pulsing scale from timer 0.
		transform.localScale = Vector3.zero;
		timer = 0f;
		
		column = constructor.GetComponent<ConstructorScript>().GetCurrentColumn();
		
		Vector3 newPosition = Quaternion.Euler(0f, 360f/GameManagerScript.sides * (column + 0.5f),0f) * ((Vector3.right + 3f * Vector3.up)*1.2f);
		transform.position = newPosition;
	}
}
