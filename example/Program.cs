// The start: builds the scene, then plays the host's part, one typed command a line (see README).
using System;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using HutongGames.PlayMaker;
using UnityEngine;

// Printed at start and again for an unknown command or any line that fails.
const string usage = "usage: click X Y | touch X Y [S] | key escape | axis V | wait S | send OBJECT MESSAGE | enable OBJECT | disable OBJECT"
	+ " | state NAME | int|float|bool NAME VALUE | global NAME VALUE | pref NAME VALUE | signin yes|no | show";
// The constructor resets the engine, prefs, banners, globals and PlayGamesPlatform.Instance, so it
// must come first and the sign-in flag below is set on the new instance.
Scene scene = new Scene();
PlayGamesPlatform.Instance.signInDeclined = args.Contains( "--decline-sign-in" );
// One frame before the first prompt, so every active script's Start has run.
scene.Run( 1 );
Console.WriteLine( "Ready. " + usage );
string line;
while (( line = Console.ReadLine() ) != null)
{
	// Dropping empty entries keeps word positions stable under repeated spaces; a blank line
	// yields no words and is skipped.
	string[] w = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
	if (w.Length == 0) continue;
	FsmVariables variables = scene.fsm.FsmVariables;
	// A missing word, a number that does not parse or a name with no object throws here and prints
	// the usage. Exceptions inside scripts never reach this point, because MonoBehaviour.Call logs
	// them.
	try
	{
		switch (w[ 0 ])
		{
			case "click": scene.Click( float.Parse( w[ 1 ] ), float.Parse( w[ 2 ] ) ); break;
			// S defaults to 0: Touch still runs its Began frame, then Wait(-1/60) rounds to -1
			// frames and runs none.
			case "touch": scene.Touch( float.Parse( w[ 1 ] ), float.Parse( w[ 2 ] ), w.Length > 3 ? float.Parse( w[ 3 ] ) : 0 ); break;
			// The key is pressed and a frame is run at once, because that frame's EndFrame clears
			// it; any other key name falls to the default.
			case "key" when w[ 1 ] == "escape": Input.keyDown = KeyCode.Escape; scene.Run( 1 ); break;
			// The axis keeps this value, with no frame run, until it is set again.
			case "axis": Input.horizontal = float.Parse( w[ 1 ] ); break;
			case "wait": scene.Wait( float.Parse( w[ 1 ] ) ); break;
			// First takes the earliest object of that name, inactive ones included. Clones keep
			// their prefab's name and the prefabs are made first, so a shared name reaches the
			// prefab.
			case "send": Engine.objects.First( o => o.name == w[ 1 ] ).SendMessage( w[ 2 ] ); break;
			case "enable":
			case "disable": Engine.objects.First( o => o.name == w[ 1 ] ).SetActive( w[ 0 ] == "enable" ); break;
			// A state name may hold spaces, so the remaining words are joined back with single
			// spaces.
			case "state": scene.fsm.ActiveStateName = string.Join( ' ', w.Skip( 1 ) ); break;
			// An unknown name is created on first use, so a misspelt name sets a new variable
			// rather than failing.
			case "int": variables.GetFsmInt( w[ 1 ] ).Value = int.Parse( w[ 2 ] ); break;
			case "float": variables.GetFsmFloat( w[ 1 ] ).Value = float.Parse( w[ 2 ] ); break;
			case "bool": variables.GetFsmBool( w[ 1 ] ).Value = bool.Parse( w[ 2 ] ); break;
			case "global": FsmVariables.GlobalVariables.GetFsmFloat( w[ 1 ] ).Value = float.Parse( w[ 2 ] ); break;
			case "pref": PlayerPrefs.SetFloat( w[ 1 ], float.Parse( w[ 2 ] ) ); break;
			// Only the next Authenticate call sees this; a user already signed in stays signed in.
			case "signin" when w[ 1 ] == "yes" || w[ 1 ] == "no": PlayGamesPlatform.Instance.signInDeclined = w[ 1 ] == "no"; break;
			case "show": Show(); break;
			default: Console.WriteLine( usage ); break;
		}
	}
	catch (Exception)
	{
		Console.WriteLine( usage );
	}
}

void Show()
{
	Console.WriteLine( $"gameInProgress {GameManagerScript.gameInProgress}, currentGate {GameManagerScript.currentGate}" );
	foreach (ObstacleScript g in scene.Gates)
	{
		Vector3[] v = g.GetComponent<MeshFilter>().mesh.vertices;
		// The corners are printed only once the gate's mesh has at least two vertices.
		Console.WriteLine( $"gate active {g.gameObject.activeSelf}, column {g.column}, radius {g.radius}, primary {g.primary}, scale {g.transform.localScale.x:F2}"
			+ ( v.Length > 1 ? $", inner corners {v[ 0 ]} {v[ 1 ]}" : "" ) );
	}
	Console.WriteLine( $"currentColor {GameManagerScript.currentColor}, harmonicColor {GameManagerScript.harmonicColor}" );
	Console.WriteLine( $"text sizes {scene.skin.label.fontSize} {string.Join( ' ', scene.skin.customStyles.Select( s => s.fontSize ) )}" );
	Console.WriteLine( $"camera y {scene.mainCamera.transform.rotation.eulerAngles.y:F1}, size {scene.mainCamera.camera.orthographicSize:F2}" );
	Console.WriteLine( $"audio time {scene.game.GetComponent<AudioSource>().time:F2}, playing {scene.game.GetComponent<AudioSource>().isPlaying}" );
	foreach (GameObject p in new[] { scene.playfield, scene.inverse })
		Console.WriteLine( $"{p.name} vertices {p.GetComponent<MeshFilter>().mesh.vertices.Length}, color {p.GetComponent<Renderer>().material.GetColor( "_Color" )}" );
	Console.WriteLine( $"crosshair active {scene.crosshair.activeSelf}, position {scene.crosshair.transform.position}" );
	Console.WriteLine( $"player yaw {scene.player.transform.rotation.eulerAngles.y:F1}" );
	Console.WriteLine( "tap flashes " + string.Join( ", ", scene.Flashes.Select( f => f.gameObject.activeSelf ? "side " + f.side : "idle" ) ) );
	// Shows the newest banner's state, or nothing when no banner has been made.
	Console.WriteLine( $"banner {BannerView.All.LastOrDefault()?.state}, topReported {PlayerPrefs.GetInt( "topReported" )}" );
}
