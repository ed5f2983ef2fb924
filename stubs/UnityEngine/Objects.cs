// Stand-in for the Unity engine (4.x API): scene objects, components, their life cycle and the
// frame loop that the host runs. It draws nothing; only what the game's scripts call is here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name { get; set; }

		/// <summary>
		/// Only a GameObject can be copied here, and any other Object throws InvalidCastException;
		/// Unity's Instantiate also copies a component together with its object.
		/// </summary>
		public static Object Instantiate( Object original )
		{
			return ( (GameObject)original ).Clone();
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		List<Component> components = new List<Component>();

		public GameObject( string name )
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add( this );
		}

		public Camera camera => GetComponent<Camera>();

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach( c );
			return c;
		}

		void Attach( Component c )
		{
			c.gameObject = this;
			components.Add( c );
			if (activeSelf && c is MonoBehaviour b) b.Enable();
		}

		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		/// <summary>
		/// Deactivating calls no OnDisable here, unlike Unity.
		/// </summary>
		public void SetActive( bool value )
		{
			if (activeSelf == value) return;
			activeSelf = value;
			if (value) foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) b.Enable();
		}

		// Calls the method, public or private, on every script of this object.
		public void SendMessage( string method )
		{
			MonoBehaviour[] receivers = GetComponents<MonoBehaviour>().Where( b => b.Has( method ) ).ToArray();
			if (receivers.Length == 0) Debug.Log( "SendMessage " + method + " has no receiver!" );
			foreach (MonoBehaviour b in receivers) b.Call( method );
		}

		/// <summary>
		/// Inactive objects are found too, which Unity skips, and an undefined tag gives null here,
		/// where Unity throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag( string tag )
		{
			return Engine.objects.FirstOrDefault( o => o.tag == tag );
		}

		// A copy with new components of the same types; the scripts' public fields are copied, as
		// Unity copies serialized fields. It wakes when it is, or becomes, active.
		internal GameObject Clone()
		{
			// The copy keeps the original's name, where Unity adds (Clone) to it.
			GameObject copy = new GameObject( name ) { tag = tag, activeSelf = false };
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			// A copied MeshFilter or Renderer starts with a new empty mesh and material, where
			// Unity's copy keeps the original's.
			foreach (Component c in components.Skip( 1 ))
			{
				Component n = (Component)Activator.CreateInstance( c.GetType() );
				if (c is MonoBehaviour)
					foreach (FieldInfo f in c.GetType().GetFields( BindingFlags.Instance | BindingFlags.Public ))
						f.SetValue( n, f.GetValue( c ) );
				copy.Attach( n );
			}
			copy.SetActive( activeSelf );
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public AudioSource audio => GetComponent<AudioSource>();

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public void SendMessage( string method ) => gameObject.SendMessage( method );
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// Only stored: a parent moves nothing here, whereas in Unity the child's transform follows
		/// it.
		/// </summary>
		public Transform parent;

		public void Rotate( Vector3 eulers ) => rotation = rotation * Quaternion.Euler( eulers.x, eulers.y, eulers.z );
	}

	public class MonoBehaviour : Component {
		bool awoken;
		internal bool started;

		internal void Enable()
		{
			if (!awoken) { awoken = true; Call( "Awake" ); }
			Call( "OnEnable" );
		}

		MethodInfo Method( string name ) => GetType().GetMethod( name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );

		internal bool Has( string name ) => Method( name ) != null;

		// As in Unity, an exception in a script is logged and the frame goes on.
		internal void Call( string name )
		{
			try { Method( name )?.Invoke( this, null ); }
			catch (TargetInvocationException e) { Debug.Log( e.InnerException ); }
		}

		public void Invoke( string method, float time ) => Engine.invokes.Add( (this, method, Time.time + time) );

		public void CancelInvoke( string method ) => Engine.invokes.RemoveAll( i => i.target == this && i.method == method );
	}

	// The host's side of the engine: the scene's objects and the frame loop.
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();

		public static void Reset()
		{
			objects.Clear();
			invokes.Clear();
			Time.time = 0;
			Input.touches = new Touch[ 0 ];
			Input.horizontal = 0;
			Input.EndFrame();
		}

		static T[] Active<T>() => objects.Where( o => o.activeSelf ).SelectMany( o => o.GetComponents<T>() ).ToArray();

		public static void Frame( float deltaTime )
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (AudioSource a in Active<AudioSource>())
				if (a.isPlaying) a.time += deltaTime * a.pitch;
			foreach (MonoBehaviour b in Active<MonoBehaviour>())
				if (!b.started && b.gameObject.activeSelf) { b.started = true; b.Call( "Start" ); }
			foreach (string pass in new[] { "Update", "OnGUI" })
				foreach (MonoBehaviour b in Active<MonoBehaviour>())
					if (b.started && b.gameObject.activeSelf) b.Call( pass );
			foreach (var i in invokes.Where( i => i.time <= Time.time ).ToList())
			{
				invokes.Remove( i );
				i.target.Call( i.method );
			}
			Input.EndFrame();
		}
	}
}
