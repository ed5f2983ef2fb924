// The scene that the engine would load: its objects, their scripts and starting values, and the
// player's input as the engine would take it. The example and the tests share it.
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using HutongGames.PlayMaker;
using UnityEngine;

public class Scene {
	public GameObject game, constructor, mainCamera, playfield, inverse, crosshair, player, clickedSide;
	public PlayMakerFSM fsm;
	public GUISkin skin = new GUISkin { customStyles = new[] { new GUIStyle(), new GUIStyle(), new GUIStyle() } };

	/// <summary>
	/// Resets every static that the scripts and the host share, so each new Scene starts the same.
	/// Engine.Reset must come first, since each GameObject made below joins Engine.objects.
	/// </summary>
	public Scene()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		BannerView.All.Clear();
		FsmVariables.GlobalVariables = new FsmVariables();
		PlayGamesPlatform.Instance = new PlayGamesPlatform();
		GameManagerScript.gameInProgress = false;
		// A portrait screen centred on (540, 960); with orthographicSize 8 below, 1920 pixels span
		// 16 units, 120 pixels a unit.
		Screen.width = 1080;
		Screen.height = 1920;
		FsmVariables.GlobalVariables.GetFsmFloat( "sides" ).Value = 5;

		game = new GameObject( "GameController" ) { tag = "GameController" };
		fsm = game.AddComponent<PlayMakerFSM>();
		fsm.FsmName = "FSM_Game";
		fsm.FsmVariables.GetFsmInt( "maxGates" ).Value = 20;
		game.AddComponent<AudioSource>();
		// The controller is already active, so each script's Awake and OnEnable run inside
		// AddComponent, before the fields below are set; only Start, on the first frame, sees
		// them.
		GameManagerScript manager = game.AddComponent<GameManagerScript>();
		// Also kept in clickedSide so that Flashes can leave the prefab itself out.
		manager.clickedSide = clickedSide = Prefab<ClickedScript>( "ClickedSide" );
		// Read from src/songData.json under the program's base directory; a missing file throws
		// here and no Scene is made.
		manager.songData = new TextAsset( File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "src", "songData.json" ) ) );
		manager.gameGUISkin = skin;
		game.AddComponent<LeaderboardScript>();
		game.AddComponent<AdmobScript>();

		constructor = new GameObject( "Constructor" ) { tag = "Constructor" };
		GameObject obstacle = Prefab<ObstacleScript>( "Obstacle" );
		obstacle.AddComponent<MeshCollider>();
		constructor.AddComponent<ConstructorScript>().obstacle = obstacle;

		mainCamera = new GameObject( "Camera" ) { tag = "MainCamera" };
		mainCamera.transform.position = new Vector3( 0, 10, 0 );
		// Euler(90, 0, 0) turns forward (0, 0, 1) to (0, -1, 0), so the camera looks straight down
		// from 10 above the origin.
		mainCamera.transform.rotation = Quaternion.Euler( 90, 0, 0 );
		mainCamera.AddComponent<Camera>().orthographicSize = 8;
		mainCamera.AddComponent<PulseScript>();

		playfield = Playfield( "Playfield", false );
		inverse = Playfield( "Inverse", true );
		crosshair = new GameObject( "Crosshair" );
		crosshair.SetActive( false );
		crosshair.AddComponent<CrosshairScript>();
		player = new GameObject( "Player" );
		player.AddComponent<PlayerScript>();
	}

	/// <summary>
	/// Deactivated before the script is added, so the prefab's own script never wakes; only its
	/// active copies do.
	/// </summary>
	static GameObject Prefab<T>( string name ) where T : MonoBehaviour, new()
	{
		GameObject prefab = new GameObject( name );
		prefab.SetActive( false );
		prefab.AddComponent<MeshFilter>();
		prefab.AddComponent<Renderer>();
		prefab.AddComponent<T>();
		return prefab;
	}

	static GameObject Playfield( string name, bool inverse )
	{
		GameObject playfield = new GameObject( name );
		playfield.AddComponent<MeshFilter>();
		playfield.AddComponent<Renderer>();
		playfield.AddComponent<HexagonScript>().inverse = inverse;
		return playfield;
	}

	public ObstacleScript[] Gates => constructor.GetComponent<ConstructorScript>().obstacles.Select( g => g.GetComponent<ObstacleScript>() ).ToArray();

	public ClickedScript[] Flashes => Engine.objects.Where( o => o != clickedSide ).Select( o => o.GetComponent<ClickedScript>() ).Where( c => c != null ).ToArray();

	public void Run( int frames )
	{
		for (int i = 0; i < frames; i++) Engine.Frame( 1 / 60f );
	}

	/// <summary>
	/// Rounds to whole frames: 0.25 s is 15 frames, 0.1 s is 6.
	/// </summary>
	public void Wait( float seconds ) => Run( (int)Math.Round( seconds * 60 ) );

	/// <summary>
	/// The press lasts only this frame, since the frame's EndFrame clears it.
	/// </summary>
	public void Click( float x, float y )
	{
		Input.mousePosition = new Vector3( x, y, 0 );
		Input.mouseButtonDown = true;
		Run( 1 );
	}

	// Begins on the first frame and is held until the time is up.
	public void Touch( float x, float y, float seconds )
	{
		Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2( x, y ) } };
		Run( 1 );
		// Touch is a struct, so the phase is changed in the array element itself. For 0.5 s this
		// gives one Began frame, then Wait(0.5 - 1/60) runs 29 Stationary frames.
		Input.touches[ 0 ].phase = TouchPhase.Stationary;
		Wait( seconds - 1 / 60f );
		// The touch is removed with no frame after it, so no Ended phase is ever seen.
		Input.touches = new Touch[ 0 ];
	}
}
