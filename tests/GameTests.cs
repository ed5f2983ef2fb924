// One test for each thing the game does, then the rules those rest on, each through the example's
// scene. The engine's state is static, so they all stay in this one class, which runs one at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so this field builds a fresh Scene, with reset
/// statics, for every test.
/// </summary>
public class GameTests {
	Scene scene = new Scene();
	PlayMakerFSM fsm => scene.fsm;
	FsmVariables variables => scene.fsm.FsmVariables;
	/// <summary>
	/// Read through Instance each time, because a new Scene replaces the instance.
	/// </summary>
	List<string> reported => PlayGamesPlatform.Instance.reported;

	// A click this far round the centre: the scene's camera, turned to 270, shows +X down the
	// screen and +Z to the right, 120 pixels a unit.
	void TapAngle( float degrees )
	{
		float a = degrees * Mathf.PI / 180;
		// The radius is 480 pixels, or 4 units. For example, 0 degrees gives (540, 480), straight
		// down the screen, which is +X; 90 degrees gives (60, 960), to the left, which is -Z.
		scene.Click( 540 - 480 * MathF.Sin( a ), 960 - 480 * MathF.Cos( a ) );
	}

	/// <summary>
	/// Aims at the middle of a slice: with 5 sides, slice 2 is at 2.5 × 72 = 180 degrees.
	/// </summary>
	void TapSlice( int slice ) => TapAngle( ( slice + 0.5f ) * 360 / GameManagerScript.sides );

	void StartRound()
	{
		// The first frame starts the scripts. The round then begins as the FSM would begin it, by
		// state and a NewGame message, and a second frame lets the scripts act on it.
		scene.Run( 1 );
		fsm.ActiveStateName = "Game In Progress";
		scene.game.SendMessage( "NewGame" );
		scene.Run( 1 );
	}

	/// <summary>
	/// The point length out along +X, turned by degrees about Y; this is the same turn that
	/// TapAngle uses for a slice angle.
	/// </summary>
	static Vector3 Ray( float degrees, float length ) => Quaternion.Euler( 0, degrees, 0 ) * Vector3.right * length;

	static void Near( Vector3 expected, Vector3 actual ) => Assert.True( ( expected - actual ).magnitude < 0.01f, expected + " != " + actual );

	static Vector3[] Vertices( Component c ) => c.GetComponent<MeshFilter>().mesh.vertices;

	[Fact]
	public void NewGameLaysOutThePoolAndEndGameHidesIt()
	{
		StartRound();
		Assert.True( GameManagerScript.gameInProgress );
		ObstacleScript[] gates = scene.Gates;
		// The pool is laid out numbered from 1 upward, each gate in one of the five columns and
		// each one a four-vertex quad.
		Assert.Equal( GameManagerScript.gates, gates.Length );
		for (int i = 0; i < gates.Length; i++)
		{
			Assert.True( gates[ i ].gameObject.activeSelf );
			Assert.Equal( i + 1, gates[ i ].radius );
			Assert.InRange( gates[ i ].column, 0, 4 );
			Assert.Equal( 4, Vertices( gates[ i ] ).Length );
		}
		scene.game.SendMessage( "EndGame" );
		Assert.False( GameManagerScript.gameInProgress );
		Assert.All( gates, g => Assert.False( g.gameObject.activeSelf ) );
	}

	[Fact]
	public void HiddenGatesComeBackNumberedOnUpToMaxGatesOrWhenEndless()
	{
		// With maxGates 11, the first gate hidden comes back as number 11. The next hidden one
		// would be 12, above the limit, so it stays hidden until endless is set.
		variables.GetFsmInt( "maxGates" ).Value = 11;
		StartRound();
		ObstacleScript[] gates = scene.Gates;
		gates[ 0 ].gameObject.SetActive( false );
		scene.Run( 1 );
		Assert.True( gates[ 0 ].gameObject.activeSelf );
		Assert.Equal( 11, gates[ 0 ].radius );
		gates[ 1 ].gameObject.SetActive( false );
		scene.Run( 2 );
		Assert.False( gates[ 1 ].gameObject.activeSelf );
		variables.GetFsmBool( "endless" ).Value = true;
		scene.Run( 1 );
		Assert.True( gates[ 1 ].gameObject.activeSelf );
		// currentGate counts from 0, so gate 2 is the one numbered 3, and it is the only primary.
		variables.GetFsmInt( "currentGate" ).Value = 2;
		scene.Run( 1 );
		Assert.Equal( new[] { 3f }, gates.Where( g => g.primary ).Select( g => g.radius ) );
	}

	[Fact]
	public void GateIsARingSegmentThatClosesInIsColouredAndPopsWhenHit()
	{
		variables.GetFsmInt( "maxGates" ).Value = 10;
		StartRound();
		ObstacleScript passed = scene.Gates[ 0 ], primary = scene.Gates[ 2 ], other = scene.Gates[ 3 ];
		// Each gate is a ring segment across one 72-degree column. Its inner corner lies at its
		// number (3), and its outer corner lies 0.9 further out at the column's far edge.
		Near( Ray( 72 * primary.column, 3 ), Vertices( primary )[ 0 ] );
		Near( Ray( 72 * ( primary.column + 1 ), 3.9f ), Vertices( primary )[ 3 ] );
		variables.GetFsmInt( "currentGate" ).Value = 2;
		// One second after becoming current, the primary's inner edge has closed in from 3 to 1,
		// and the gate already passed has shrunk to the centre.
		scene.Wait( 1 );
		Near( Ray( 72 * primary.column, 1 ), Vertices( primary )[ 0 ] );
		Assert.All( Vertices( passed ), v => Near( Vector3.zero, v ) );
		Color grey = new Color( 0.3f, 0.3f, 0.3f );
		Assert.Equal( GameManagerScript.harmonicColor + grey, primary.GetComponent<Renderer>().material.GetColor( "_Color" ) );
		Assert.Equal( GameManagerScript.currentColor + grey, other.GetComponent<Renderer>().material.GetColor( "_Color" ) );
		// A hit pops the scale to 1.15; it then shrinks each frame, and the gate is hidden within
		// half a second.
		primary.Hit();
		Assert.Equal( 1.15f, primary.transform.localScale.x, 3 );
		scene.Run( 1 );
		Assert.True( primary.transform.localScale.x < 1.15f );
		scene.Wait( 0.5f );
		Assert.False( primary.gameObject.activeSelf );
	}

	[Fact]
	public void TapOnTheCurrentGatesSliceScoresPlaysAHalfBeatAndHitsTheGate()
	{
		StartRound();
		ObstacleScript gate = scene.Gates[ 0 ];
		AudioSource audio = scene.game.GetComponent<AudioSource>();
		// Pitch 2 plays two clip seconds per second, so the half-beat from 0.5 to 0.75 lasts 0.125
		// s. It is still playing after 6 frames (0.1 s) and stopped after 9 (0.15 s).
		audio.pitch = 2;
		// The neighbouring slice, wrapping from 4 to 0.
		TapSlice( ( gate.column + 1 ) % 5 );
		Assert.Equal( "Miss", fsm.events.Last() );
		TapSlice( gate.column );
		Assert.Equal( "Add_Point", fsm.events.Last() );
		Assert.True( audio.isPlaying );
		// The frame advances audio before Update, so the 0.5 set by the tap is read back
		// unchanged.
		Assert.Equal( 0.5f, audio.time );
		Assert.True( gate.transform.localScale.x > 1 );
		scene.Wait( 0.1f );
		Assert.True( audio.isPlaying );
		scene.Wait( 0.05f );
		Assert.False( audio.isPlaying );
	}

	[Fact]
	public void TapOutsideARoundSendsTheMenuSlice()
	{
		// No round has begun, so a tap chooses a menu slice.
		scene.Run( 1 );
		TapSlice( 2 );
		Assert.Equal( "Menu_2", fsm.events.Last() );
	}

	[Fact]
	public void EscapeSendsBackButton()
	{
		Input.keyDown = KeyCode.Escape;
		scene.Run( 1 );
		Assert.Equal( "Back_Button", fsm.events.Last() );
	}

	[Fact]
	public void PlayfieldIsAFanOfSidesWedgesRebuiltOnChangeAndOnNewGame()
	{
		scene.Run( 2 );
		Mesh mesh = scene.playfield.GetComponent<MeshFilter>().mesh;
		// 5 sides give 5 wedges of 3 vertices each; vertex 2 lies 2 out at 72 degrees.
		Assert.Equal( 15, mesh.vertices.Length );
		Near( Ray( 72, 2 ), mesh.vertices[ 2 ] );
		Color c = GameManagerScript.currentColor;
		Assert.Equal( c, scene.playfield.GetComponent<Renderer>().material.GetColor( "_Color" ) );
		Assert.Equal( new Color( c.r / 2, c.g / 2, c.b / 2 ), scene.inverse.GetComponent<Renderer>().material.GetColor( "_Color" ) );
		FsmVariables.GlobalVariables.GetFsmFloat( "sides" ).Value = 5.5f;
		scene.Run( 1 );
		// 5.5 sides give 6 wedges and 18 vertices, with the last one at 360.
		Assert.Equal( 18, mesh.vertices.Length );
		Near( Ray( 360, 2 ), mesh.vertices[ 17 ] );
		mesh.Clear();
		scene.playfield.SendMessage( "NewGame" );
		Assert.Equal( 18, mesh.vertices.Length );
	}

	[Fact]
	public void PaletteStepsEverySecondFasterWithTheGateAtMostSixteenTimesAndTintsTheText()
	{
		// The frame that steps the palette leaves currentColor as it was.
		int Steps( int frames )
		{
			int steps = 0;
			for (int i = 0; i < frames; i++)
			{
				Color before = GameManagerScript.currentColor;
				scene.Run( 1 );
				if (GameManagerScript.currentColor.Equals( before )) steps++;
			}
			return steps;
		}
		scene.Run( 1 );
		// 124 frames, just over two seconds, step the palette twice; at gate 40, one second of 60
		// frames steps it 12 times.
		Assert.Equal( 2, Steps( 124 ) );
		variables.GetFsmInt( "currentGate" ).Value = 40;
		scene.Run( 5 );
		Assert.Equal( 12, Steps( 60 ) );
		// The label first, then the three custom styles, on a 1080 × 1920 screen.
		Assert.Equal( new[] { 162, 248, 205, 162 }, scene.skin.customStyles.Prepend( scene.skin.label ).Select( s => s.fontSize ) );
		Assert.All( scene.skin.customStyles, s => Assert.Equal( GameManagerScript.harmonicColor, s.normal.textColor ) );
		// Halving only the width leaves the label's size as it was.
		Screen.width = 540;
		scene.Run( 1 );
		Assert.Equal( 162, scene.skin.label.fontSize );
	}

	[Fact]
	public void CameraTurnsWithTheFsmAndPulsesOnEachTap()
	{
		variables.GetFsmFloat( "cameraRotation" ).Value = 30;
		scene.Run( 2 );
		// A cameraRotation of 30 gives a yaw of 240, 30 back from 270.
		Assert.Equal( 240, scene.mainCamera.transform.rotation.eulerAngles.y, 1 );
		Camera camera = scene.mainCamera.camera;
		scene.Click( 540, 300 );
		// Each tap takes the size down from where it stands: 8 to 7.5, then to 7.25. It eases back
		// to 7.65 after 0.1 s and is 8 again 0.3 s later.
		Assert.Equal( 7.5f, camera.orthographicSize, 3 );
		scene.Click( 540, 300 );
		Assert.Equal( 7.25f, camera.orthographicSize, 3 );
		scene.Wait( 0.1f );
		Assert.Equal( 7.65f, camera.orthographicSize, 3 );
		scene.Wait( 0.3f );
		Assert.Equal( 8, camera.orthographicSize );
	}

	[Fact]
	public void FlashCoversTheTappedSliceClosesInHalfASecondAndFiveAtMost()
	{
		scene.Run( 1 );
		TapSlice( 2 );
		ClickedScript flash = scene.Flashes.Single( f => f.gameObject.activeSelf );
		// Slice 2 of 5 spans 144 to 216 degrees; this corner starts 12 out at 144.
		Near( Ray( 144, 12 ), Vertices( flash )[ 1 ] );
		scene.Wait( 0.25f );
		// Halfway: a corner has turned half of the 36 degrees to the midpoint, whose length is 12 cos 36.
		Near( Ray( 162, ( 12 + 12 * MathF.Cos( Mathf.PI / 5 ) ) / 2 ), Vertices( flash )[ 1 ] );
		FsmVariables.GlobalVariables.GetFsmFloat( "sides" ).Value = 6;
		scene.Run( 1 );
		// With 6 sides, the flash re-centres on the middle of slice 2, at 2.5 × 60 = 150 degrees.
		Near( Ray( 150, 1 ), ( Vertices( flash )[ 1 ] + Vertices( flash )[ 2 ] ).normalized );
		scene.Wait( 0.25f );
		Assert.False( flash.gameObject.activeSelf );
		for (int i = 0; i < 6; i++) TapSlice( i );
		// Six taps, one on each slice, leave at most five flashes.
		Assert.Equal( 5, scene.Flashes.Count( f => f.gameObject.activeSelf ) );
	}

	[Fact]
	public void CrosshairSitsOverTheCurrentGateSpinsPulsesAndHidesAfterGateThree()
	{
		StartRound();
		scene.crosshair.SetActive( true );
		scene.Wait( 0.5f );
		Transform crosshair = scene.crosshair.transform;
		// The crosshair sits at (1.2, 3.6, 0), turned to the middle of the current gate's column.
		// After 0.5 s it has pulsed to 1.1 and spun to 7.5 degrees.
		Near( Quaternion.Euler( 0, 72 * ( scene.Gates[ 0 ].column + 0.5f ), 0 ) * new Vector3( 1.2f, 3.6f, 0 ), crosshair.position );
		Assert.Equal( 1.1f, crosshair.localScale.x, 3 );
		Assert.Equal( 7.5f, crosshair.rotation.eulerAngles.y, 2 );
		variables.GetFsmInt( "currentGate" ).Value = 1;
		scene.Run( 1 );
		Near( Quaternion.Euler( 0, 72 * ( scene.Gates[ 1 ].column + 0.5f ), 0 ) * new Vector3( 1.2f, 3.6f, 0 ), crosshair.position );
		variables.GetFsmInt( "currentGate" ).Value = 4;
		scene.Run( 1 );
		Assert.False( scene.crosshair.activeSelf );
	}

	[Fact]
	public void PlayerTurnsByTheNewestTouchsHalfOrElseTheAxis()
	{
		float Yaw() => scene.player.transform.rotation.eulerAngles.y;
		scene.Run( 1 );
		// A touch on the left half of the screen (x 100 of 1080) turns the player to 315.
		scene.Touch( 100, 500, 0.5f );
		Assert.Equal( 315, Yaw(), 1 );
		// With two touches, the newest one, on the right half, decides the turn.
		Input.touches = new[] { new Touch { position = new Vector2( 100, 500 ) }, new Touch { position = new Vector2( 1000, 500 ) } };
		scene.Wait( 0.5f );
		Input.touches = new Touch[ 0 ];
		Assert.Equal( 90, Yaw(), 1 );
		// With no touch, the horizontal axis turns the player, here back from 90 to 45 in a third
		// of a second.
		Input.horizontal = -0.5f;
		scene.Wait( 1 / 3f );
		Assert.Equal( 45, Yaw(), 1 );
	}

	[Fact]
	public void SignInUploadsTheStoredHighAndReportScoreAndShowLeaderboardGoToPlayGames()
	{
		// The high is stored in seconds and uploaded in hundredths (12.34 becomes 1234). This
		// happens at sign-in on the first frame, which then sets topReported.
		PlayerPrefs.SetFloat( "classicHigh", 12.34f );
		scene.Run( 1 );
		Assert.Contains( "score 1234 on LEADERBOARD_CLASSIC_ID", reported );
		Assert.Equal( 1, PlayerPrefs.GetInt( "topReported" ) );
		variables.GetFsmBool( "timedGame" ).Value = true;
		variables.GetFsmInt( "score" ).Value = 120;
		scene.game.SendMessage( "ReportScore" );
		Assert.Equal( "score 120 on LEADERBOARD_TIMED_ID", reported.Last() );
		scene.game.SendMessage( "ShowLeaderboard" );
		Assert.Equal( "leaderboard opened", reported.Last() );
	}

	[Fact]
	public void StartLoadsOneBottomBannerThatHidesAndShows()
	{
		scene.Run( 1 );
		BannerView banner = Assert.Single( BannerView.All );
		Assert.Equal( AdPosition.Bottom, banner.position );
		Assert.Equal( "loaded", banner.state );
		scene.game.SendMessage( "HideBanner" );
		Assert.Equal( "hidden", banner.state );
		scene.game.SendMessage( "ShowBanner" );
		Assert.Equal( "shown", banner.state );
	}

	[Fact]
	public void TapSliceFollowsTheAngleAcrossEdgesBothHalvesAndFractionalSides()
	{
		scene.Run( 1 );
		// With 5 sides each slice is 72 degrees: 71 is in slice 0, 73 in slice 1, and 300 in slice
		// 4 (288 to 360).
		foreach ((float angle, string slice) in new[] { (71f, "0"), (73f, "1"), (300f, "4") })
		{
			TapAngle( angle );
			Assert.Equal( "Menu_" + slice, fsm.events.Last() );
		}
		FsmVariables.GlobalVariables.GetFsmFloat( "sides" ).Value = 5.5f;
		scene.Run( 1 );
		// With 5.5 sides a slice is about 65.5 degrees, so 350 falls in slice 5, the partial one.
		TapAngle( 350 );
		Assert.Equal( "Menu_5", fsm.events.Last() );
	}

	[Fact]
	public void TapScoresNothingOutsideAPlayStateAndMissesWithNoCurrentGate()
	{
		StartRound();
		TapSlice( scene.Gates[ 0 ].column );
		// The events from the scored tap are cleared so that the paused tap's silence can be
		// checked.
		fsm.events.Clear();
		fsm.ActiveStateName = "Paused";
		TapSlice( scene.Gates[ 0 ].column );
		Assert.Empty( fsm.events );
		// The next round's gate 0 is the one the last round's tap hit, but no gate is current yet.
		scene.game.SendMessage( "NewGame" );
		fsm.ActiveStateName = "New Game";
		variables.GetFsmInt( "currentGate" ).Value = -1;
		scene.Run( 1 );
		TapSlice( scene.Gates[ 0 ].column );
		Assert.Equal( new[] { "Miss" }, fsm.events );
	}

	[Fact]
	public void HalfBeatsRunThroughEachBeatWrapAfterTheLastAndARetapIsNotCutShort()
	{
		StartRound();
		AudioSource audio = scene.game.GetComponent<AudioSource>();
		// Each tap, one frame apart, starts the next half-beat; after 2.25, the ninth tap wraps
		// back to 0.5.
		foreach (float start in new[] { 0.5f, 0.75f, 1.0f, 1.3f, 1.6f, 1.8f, 2.0f, 2.25f, 0.5f })
		{
			TapSlice( scene.Gates[ 0 ].column );
			Assert.Equal( start, audio.time, 3 );
		}
		// The ends set for earlier taps do not stop the last one 0.15 s later.
		scene.Wait( 0.15f );
		Assert.True( audio.isPlaying );
	}

	[Fact]
	public void StoredHighIsUploadedOnlyOnceAndOnlyAboveOneHundredth()
	{
		// The high has already been reported, so the stored high is not uploaded again.
		PlayerPrefs.SetInt( "topReported", 1 );
		PlayerPrefs.SetFloat( "classicHigh", 12 );
		scene.Run( 1 );
		Assert.DoesNotContain( reported, r => r.StartsWith( "score" ) );
		// A new Scene clears prefs and reported, so the high must be set after it.
		scene = new Scene();
		PlayerPrefs.SetFloat( "classicHigh", 0.01f );
		scene.Run( 1 );
		Assert.DoesNotContain( reported, r => r.StartsWith( "score" ) );
		// 0.01 is not uploaded, yet topReported is still set.
		Assert.Equal( 1, PlayerPrefs.GetInt( "topReported" ) );
	}

	[Fact]
	public void SignedOutReportScoreSendsNothingAndShowLeaderboardSignsInInstead()
	{
		// Sign-in is declined before the first frame, so Start's sign-in fails and ReportScore
		// records nothing.
		PlayGamesPlatform.Instance.signInDeclined = true;
		scene.Run( 1 );
		scene.game.SendMessage( "ReportScore" );
		Assert.Equal( new[] { "sign-in declined" }, reported );
		PlayGamesPlatform.Instance.signInDeclined = false;
		// While signed out, ShowLeaderboard signs in instead of opening; the next call opens the
		// leaderboard.
		scene.game.SendMessage( "ShowLeaderboard" );
		Assert.Equal( "signed in", reported.Last() );
		scene.game.SendMessage( "ShowLeaderboard" );
		Assert.Equal( "leaderboard opened", reported.Last() );
	}

	[Fact]
	public void AchievementsUnlockOnlyOnTheRightSideOfEachThreshold()
	{
		scene.Run( 1 );
		void Check( string kind, int[] thresholds, Func<int, bool> unlocked )
		{
			// Cleared so that only this report's achievements are compared, in threshold order.
			reported.Clear();
			scene.game.SendMessage( "ReportScore" );
			Assert.Equal( thresholds.Where( unlocked ).Select( t => $"achievement ACHIEVEMENT_{kind}_{t}_ID 100" ), reported.Where( r => r.StartsWith( "achievement" ) ) );
		}
		variables.GetFsmBool( "timedGame" ).Value = true;
		// These scores sit either side of each timed threshold; an achievement unlocks at or above
		// it.
		foreach (int score in new[] { 49, 50, 99, 100, 149, 150 })
		{
			variables.GetFsmInt( "score" ).Value = score;
			Check( "TIMED", new[] { 50, 100, 150 }, t => score >= t );
		}
		variables.GetFsmBool( "timedGame" ).Value = false;
		// These classic times, in hundredths, sit either side of each threshold; an achievement
		// unlocks at or below it.
		foreach (int hundredths in new[] { 2001, 2000, 1501, 1500, 1001, 1000 })
		{
			variables.GetFsmFloat( "timer" ).Value = hundredths / 100f;
			Check( "CLASSIC", new[] { 2000, 1500, 1000 }, t => hundredths <= t );
		}
	}
}
