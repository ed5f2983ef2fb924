/*
 * Holds the game state that the other scripts read through static fields. Each frame it copies
 * sides and the current gate from PlayMaker variables, turns the camera and advances a colour
 * cycle. SendTouch casts clicks, or touches that begin, onto the ground plane and turns them into
 * a wedge index. That index either picks a menu entry or is checked against the current obstacle's
 * column. A hit scores, plays the next half-beat of the song and hits the obstacle, and every
 * press shows a flash from a pool.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;

public class GameManagerScript : MonoBehaviour {

	/// <summary>
	/// The other scripts read these directly; Update refreshes sides and currentGate from the FSM
	/// every frame.
	/// </summary>
	public static bool gameInProgress;
	public static int currentGate;

	public GameObject clickedSide;

	List<GameObject> clickedSides;
	GameObject constructor;
	GameObject targetObstacle;

	PlayMakerFSM gameFSM;

	public GUISkin gameGUISkin;

	public static float sides = 5;
	public static float speed = 1;
	public static int gates = 10;
	int maxClickedObjects = 5;

	float colorTimer;
	float colorDuration = 1.0f;

	bool initGUI;

	List<Color> colors;
	int colorIndex;

	public static Color currentColor;
	public static Color harmonicColor;
	public static Color newColor;	

	Vector3 newPos;

	GameObject mainCamera;
	Vector3 mainCameraRotation;

	float cameraRotation;

	float screenRatio;

	Plane plane;

	public TextAsset songData;
	List<JSONObject> beats;

	JSONObject currentBeat;
	int currentBeatIndex;

	// Use this for initialization
	void Start () {
		colors = new List<Color>();

		colors.Add( HexToColor( "8a188c" ) );
		colors.Add( HexToColor( "920c82" ) );
		colors.Add( HexToColor( "9b0078" ) );
		colors.Add( HexToColor( "b8075e" ) );
		colors.Add( HexToColor( "d50e44" ) );
		colors.Add( HexToColor( "ea6142" ) );
		colors.Add( HexToColor( "ffb440" ) );
		colors.Add( HexToColor( "ffd932" ) );
		colors.Add( HexToColor( "ffff25" ) );
		colors.Add( HexToColor( "92e62d" ) );
		colors.Add( HexToColor( "26ce35" ) );
		colors.Add( HexToColor( "13bd8f" ) );
		colors.Add( HexToColor( "00adea" ) );
		colors.Add( HexToColor( "2787de" ) );
		colors.Add( HexToColor( "4f61d3" ) );
		colors.Add( HexToColor( "6c3caf" ) );

		initGUI = false;

		colorIndex = Random.Range( 0, colors.Count );

		constructor = GameObject.FindGameObjectWithTag( "Constructor" );

		gameFSM = PlayMakerFSM.FindFsmOnGameObject( gameObject, "FSM_Game" );

		clickedSides = new List<GameObject>();

		// Five flash objects are pooled, and SendTouch reuses the first inactive one, so a press
		// made while all five are active shows no flash.
		while (clickedSides.Count < maxClickedObjects)
		{
			GameObject newClickedSide = (GameObject)Instantiate( clickedSide );

			clickedSides.Add( newClickedSide );
		}

		mainCamera = GameObject.FindGameObjectWithTag( "MainCamera" );

		mainCameraRotation = mainCamera.transform.rotation.eulerAngles;

		screenRatio = Mathf.Sqrt( Mathf.Pow( Screen.width, 2 ) + Mathf.Pow( Screen.height, 2 ) ) / mainCamera.camera.orthographicSize;

		Debug.Log( "screenRatio " + screenRatio );

		plane = new Plane( Vector3.up, Vector3.zero );

		JSONObject jsonObj = new JSONObject( songData.ToString(), -2 ); //-2 for depth for performance
		
		JSONObject response = jsonObj.GetField( "response" );
		JSONObject track = response.GetField( "track" );
		JSONObject analysis = track.GetField( "analysis" );
		
		// songData must hold response.track.analysis.beats, and each beat must carry numeric start
		// and duration fields for SendTouch.
		beats = analysis.GetField( "beats" ).list;

		currentBeatIndex = 0;

	}

	void NewGame()
	{
		gameInProgress = true;
		constructor.GetComponent<ConstructorScript>().SendMessage( "NewGame" );
	}

	void EndGame()
	{
		gameInProgress = false;
		constructor.GetComponent<ConstructorScript>().SendMessage( "EndGame" );
	}
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown ( KeyCode.Escape ))
		{
			gameFSM.SendEvent( "Back_Button" );
		}

		sides = FsmVariables.GlobalVariables.GetFsmFloat( "sides" ).Value;
		currentGate = gameFSM.FsmVariables.GetFsmInt( "currentGate" ).Value;

		cameraRotation = gameFSM.FsmVariables.GetFsmFloat( "cameraRotation" ).Value;
		// The camera keeps its starting pitch and roll; only its yaw follows the FSM, as 270 minus
		// cameraRotation.
		mainCamera.transform.rotation = Quaternion.Euler( mainCameraRotation.x, 270 - cameraRotation, mainCameraRotation.z );

		if (colorTimer > 0)
		{
			// Later gates speed up the cycle: at gate 10 the timer drains 6 times as fast, so one
			// colour step takes about 1/6 s, and the factor stays within 1 to 16.
			colorTimer -= Time.deltaTime * Mathf.Clamp( 1 + ( currentGate / 2f ), 1f, 16f );
			float lerp = ( colorDuration - colorTimer ) / colorDuration;
			currentColor = Color.Lerp( colors[ colorIndex ], colors[ ( colorIndex + 1 ) % colors.Count ], lerp );
			harmonicColor = Color.Lerp( colors[ ( colorIndex + 3 ) % colors.Count ], colors[ ( colorIndex + 4 ) % colors.Count ], lerp );
		} else {
			colorIndex = ( colorIndex + 1 ) % colors.Count;
			colorTimer = colorDuration;
		}
		
		// The mouse counts only when no touches are present; otherwise each touch in its Began
		// phase counts as one press.
		if (Input.touchCount == 0 && Input.GetMouseButtonDown( 0 ))
		{
			SendTouch( Camera.main.ScreenPointToRay( Input.mousePosition ) );

		} else {
			foreach (Touch _t in Input.touches)
			{
				if (_t.phase == TouchPhase.Began)
				{
					
					SendTouch( Camera.main.ScreenPointToRay( _t.position ) );
				}
				
			}
		}
	}

	void OnGUI()
	{
		if (!initGUI)
		{
			// Font sizes scale with screen width and are set once, on the first OnGUI call.
			gameGUISkin.label.fontSize = (int)( Screen.width * 0.15f );
			gameGUISkin.customStyles[0].fontSize = (int)( Screen.width * 0.23f );
			gameGUISkin.customStyles[1].fontSize = (int)( Screen.width * 0.19f );
			gameGUISkin.customStyles[2].fontSize = (int)( Screen.width * 0.15f );

			initGUI = true;
		}
		gameGUISkin.customStyles[0].normal.textColor = harmonicColor;
		gameGUISkin.customStyles[1].normal.textColor = harmonicColor;
		gameGUISkin.customStyles[2].normal.textColor = harmonicColor;
	}

	void SendTouch( Ray ray )
	{
		float angle;
		Vector3 intercept = Vector3.zero;

		mainCamera.GetComponent< PulseScript >().AddPulse( 0.5f );
		float hit = 0f;
		if (plane.Raycast( ray, out hit ))
		{
			intercept = ray.GetPoint( hit );
		}
		
		// Vector3.Angle returns 0 to 180, so the sign of the cross product selects the other half
		// and gives a full 0 to 360 angle from +x; a ray that misses the plane leaves the
		// intercept at the origin.
		angle = Vector3.Angle( Vector3.right, intercept.normalized );
		if (Vector3.Cross( Vector3.right, intercept.normalized ).y < 0)
		{
			angle = 360 - angle;
		}

		// With 5 sides each wedge spans 72 degrees, so 100 degrees gives 1.38, which truncates to
		// side 1.
		int _side = (int)( angle / ( 360f / sides ) );


		if (!gameInProgress)
		{
			gameFSM.SendEvent( "Menu_" + _side );
		} else if (gameFSM.ActiveStateName == "Game In Progress" || gameFSM.ActiveStateName == "New Game" ) {

			if (currentGate >= 0)
			{
				targetObstacle = constructor.GetComponent<ConstructorScript>().obstacles[ currentGate % gates ];
			} else {
				targetObstacle = null;
			}

			if ( targetObstacle != null && targetObstacle.GetComponent< ObstacleScript >().column == _side)
			{
				PlayMakerFSM.BroadcastEvent( "Add_Point" );
				// Each beat is split into two halves that play on successive hits: index 3 uses
				// beat 1 and, being odd, starts at that beat's midpoint, and both halves last half
				// the beat's duration.
				currentBeat = beats[ (currentBeatIndex / 2) % beats.Count ];
				float beatStart = currentBeat.GetField("start").n;
				float beatLength = currentBeat.GetField("duration").n / 2;
				if(currentBeatIndex % 2 != 0)
				{
					beatStart += beatLength;
				}
				audio.time = beatStart;
				audio.Play();
				CancelInvoke("StopAudio");
				// The stop delay is divided by pitch because a higher pitch plays the slice in
				// less real time; CancelInvoke first drops any earlier pending stop.
				Invoke("StopAudio", beatLength/audio.pitch);
				currentBeatIndex++;
				targetObstacle.GetComponent< ObstacleScript >().Hit();
			} else {
				gameFSM.SendEvent( "Miss" );
			}
		}

		foreach (GameObject _g in clickedSides)
		{
			if (!_g.activeSelf)
			{
				_g.GetComponent< ClickedScript >().side = _side;
				_g.SetActive( true );
				break;
			}
		}
	}
	void StopAudio ()
	{
		audio.Pause ();
	}
	/// <summary>
	/// Reads three two-digit hex pairs as red, green and blue with full alpha; input shorter than
	/// six characters or holding non-hex digits makes the parse throw.
	/// </summary>
	Color HexToColor( string hex )
	{
		byte r = byte.Parse( hex.Substring( 0, 2 ), System.Globalization.NumberStyles.HexNumber );
		byte g = byte.Parse( hex.Substring( 2, 2 ), System.Globalization.NumberStyles.HexNumber );
		byte b = byte.Parse( hex.Substring( 4, 2 ), System.Globalization.NumberStyles.HexNumber );
		return new Color32( r, g, b, 255 );
	}


}
