/*
 * Keeps a fixed pool of obstacle objects, sized from GameManagerScript.gates at start, and numbers
 * them outward as gates. The NewGame and EndGame messages sent by the game manager reset or hide
 * the whole pool. During play, Update reuses each obstacle that has gone inactive as the next gate
 * number with a new random column, until the FSM's maxGates is passed, unless the endless flag is
 * set. It also marks as primary the obstacle whose number is one past the current gate.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConstructorScript : MonoBehaviour {

	public GameObject obstacle;

	int obstacleCount;
	int maxObstacles;

	GameObject gameManager;
	PlayMakerFSM gameFSM;

	int obstacleNumber;

	public List<GameObject> obstacles;

	// Use this for initialization
	void Start () {

		obstacleCount = GameManagerScript.gates;

		obstacles = new List<GameObject>();

		gameManager = GameObject.FindGameObjectWithTag( "GameController" );
		gameFSM = PlayMakerFSM.FindFsmOnGameObject( gameManager, "FSM_Game" );

		while (obstacles.Count < obstacleCount)
		{
			GameObject newObstacle = (GameObject)Instantiate( obstacle );
			newObstacle.transform.parent = transform;
			obstacles.Add( newObstacle );
		}
	}

	void NewGame()
	{
		obstacleNumber = 0;

		maxObstacles = gameFSM.FsmVariables.GetFsmInt( "maxGates" ).Value;

		foreach ( GameObject _g in obstacles )
		{
			_g.SetActive( false );
			// Random.Range excludes its upper bound, so with 5 sides the columns are 0 to 4;
			// radius numbers the obstacles 1, 2, 3 in list order.
			_g.GetComponent< ObstacleScript >().column = Random.Range( 0, Mathf.CeilToInt( GameManagerScript.sides ) );
			_g.transform.position = transform.position;
			_g.transform.rotation = transform.rotation;
			_g.GetComponent< ObstacleScript >().radius = ++obstacleNumber;
			_g.SetActive( true );
		}
	}

	void EndGame()
	{
		obstacleNumber = 0;

		foreach ( GameObject _g in obstacles )
		{
			_g.SetActive( false );
		}
	}

	public int GetCurrentColumn()
	{
		// A negative gate means no gate is current yet, which is reported as -1.
		if (GameManagerScript.currentGate < 0)
		{
			return -1;
		}

		return obstacles[ GameManagerScript.currentGate ].GetComponent<ObstacleScript>().column;
	}
	
	// Update is called once per frame
	void Update () {

		if (GameManagerScript.gameInProgress)
		{
			for (int i = 0; i < obstacles.Count; i++)
			{
				GameObject _ob = obstacles[ i ];

				if (!_ob.activeSelf)
				{
					obstacleNumber++;

					// The number keeps rising past the list length, so each reused obstacle
					// continues the sequence; with 10 pooled obstacles, the first one to go
					// inactive comes back as 11.
					if (obstacleNumber <= maxObstacles || gameFSM.FsmVariables.GetFsmBool("endless").Value)
					{
						_ob.GetComponent< ObstacleScript >().column = Random.Range( 0, Mathf.CeilToInt( GameManagerScript.sides ) );

						_ob.GetComponent< ObstacleScript >().radius = obstacleNumber;

						_ob.SetActive( true );
					}

				} else {
					_ob.GetComponent<ObstacleScript>().primary = ( _ob.GetComponent<ObstacleScript>().radius == GameManagerScript.currentGate + 1 );
				}
			}
		}
	}
}
