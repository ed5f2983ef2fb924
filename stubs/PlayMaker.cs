// Stand-in for the PlayMaker plug-in. The FSM's graph is scene data and is not here: the host sets
// its variables and active state, and the events it receives are printed and kept.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour {
	public string FsmName;
	public HutongGames.PlayMaker.FsmVariables FsmVariables = new HutongGames.PlayMaker.FsmVariables();
	public string ActiveStateName = "";
	public List<string> events = new List<string>();

	public void SendEvent( string fsmEvent )
	{
		Debug.Log( FsmName + " event " + fsmEvent );
		events.Add( fsmEvent );
	}

	public static void BroadcastEvent( string fsmEvent )
	{
		foreach (PlayMakerFSM fsm in Engine.objects.SelectMany( o => o.GetComponents<PlayMakerFSM>() ).ToList())
			fsm.SendEvent( fsmEvent );
	}

	public static PlayMakerFSM FindFsmOnGameObject( GameObject go, string fsmName )
	{
		return go.GetComponents<PlayMakerFSM>().FirstOrDefault( f => f.FsmName == fsmName );
	}
}

namespace HutongGames.PlayMaker {

	// A variable is made on first use, at 0 or false.
	public class FsmVariables {
		public static FsmVariables GlobalVariables = new FsmVariables();
		Dictionary<string, object> variables = new Dictionary<string, object>();

		T Get<T>( string name ) where T : new()
		{
			if (!variables.ContainsKey( name )) variables[ name ] = new T();
			return (T)variables[ name ];
		}

		public FsmInt GetFsmInt( string name ) => Get<FsmInt>( name );
		public FsmFloat GetFsmFloat( string name ) => Get<FsmFloat>( name );
		public FsmBool GetFsmBool( string name ) => Get<FsmBool>( name );
	}

	public class FsmInt { public int Value; }
	public class FsmFloat { public float Value; }
	public class FsmBool { public bool Value; }
}
