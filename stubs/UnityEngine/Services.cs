// Stand-in for the Unity engine: meshes, rendering state, camera, audio, input, storage and the
// Social API. Nothing is drawn or heard: each keeps the state the scripts give it, to be read back.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[ 0 ], normals = new Vector3[ 0 ];
		public Vector2[] uv = new Vector2[ 0 ];
		public int[] triangles = new int[ 0 ];

		public void Clear()
		{
			vertices = normals = new Vector3[ 0 ];
			uv = new Vector2[ 0 ];
			triangles = new int[ 0 ];
		}

		// Bounds serve the renderer and culling, which this stand-in does not have.
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component {
		public Mesh mesh = new Mesh();
	}

	public class MeshCollider : Component {
		public Mesh sharedMesh;
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor( string property, Color color ) => colors[ property ] = color;

		public Color GetColor( string property ) => colors.GetValueOrDefault( property );
	}

	public class TextAsset : Object {
		public string text;

		public TextAsset( string text ) { this.text = text; }

		public override string ToString() => text;
	}

	public class GUISkin : Object {
		public GUIStyle label = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[ 0 ];
	}

	public class GUIStyle {
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState {
		public Color textColor;
	}

	public class Camera : Component {
		public float orthographicSize = 5;

		public static Camera main => GameObject.FindGameObjectWithTag( "MainCamera" ).camera;

		// Orthographic: the screen's centre lies on the camera's position and orthographicSize is
		// half the screen's height in world units.
		public Ray ScreenPointToRay( Vector3 position )
		{
			float scale = 2 * orthographicSize / Screen.height;
			Vector3 offset = new Vector3( ( position.x - Screen.width / 2f ) * scale, ( position.y - Screen.height / 2f ) * scale, 0 );
			return new Ray( transform.position + transform.rotation * offset, transform.rotation * Vector3.forward );
		}
	}

	// Plays nothing; time runs on by deltaTime x pitch each frame while it plays.
	public class AudioSource : Component {
		public float time, pitch = 1;
		public bool isPlaying;

		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	// Set by the host; the presses last one frame.
	public static class Input {
		public static Touch[] touches;
		public static Vector3 mousePosition;
		public static bool mouseButtonDown;
		public static KeyCode? keyDown;
		public static float horizontal;

		public static int touchCount => touches.Length;
		public static bool GetMouseButtonDown( int button ) => button == 0 && mouseButtonDown;
		public static bool GetKeyDown( KeyCode key ) => keyDown == key;
		public static float GetAxis( string axis ) => axis == "Horizontal" ? horizontal : 0;

		internal static void EndFrame()
		{
			mouseButtonDown = false;
			keyDown = null;
		}
	}

	public static class Screen {
		public static int width, height;
	}

	public static class Time {
		public static float deltaTime, time;
	}

	public static class Debug {
		public static void Log( object message ) => Console.WriteLine( message );
	}

	// Kept in memory for the run.
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static bool HasKey( string key ) => prefs.ContainsKey( key );
		public static float GetFloat( string key ) => prefs.GetValueOrDefault( key ) is float f ? f : 0;
		public static int GetInt( string key ) => prefs.GetValueOrDefault( key ) is int i ? i : 0;
		public static void SetFloat( string key, float value ) => prefs[ key ] = value;
		public static void SetInt( string key, int value ) => prefs[ key ] = value;
		public static void DeleteAll() => prefs.Clear();
	}

	// Hands each call on to the active social platform.
	public static class Social {
		public static ISocialPlatform Active;

		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore( long score, string board, Action<bool> callback ) => Active.ReportScore( score, board, callback );
		public static void ReportProgress( string achievement, double progress, Action<bool> callback ) => Active.ReportProgress( achievement, progress, callback );
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}

namespace UnityEngine.SocialPlatforms {

	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate( Action<bool> callback );
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore( long score, string board, Action<bool> callback );
		void ReportProgress( string achievement, double progress, Action<bool> callback );
		void ShowLeaderboardUI();
	}
}

// The UI module; the scripts name it but use none of it.
namespace UnityEngine.UI { }
