/*
 * Draws a short-lived flash over one wedge of the play polygon. When enabled it builds one
 * triangle from the centre out to the two corners of wedge `side`. Each frame it slides both
 * corners along arcs toward their midpoint, so the wedge shrinks to a line in half a second, and
 * at that moment an Invoke disables the object. The triangle is rebuilt whenever the shared
 * GameManagerScript.sides value changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClickedScript : MonoBehaviour {

	float radius = 6.0f;
	List<Vector3> vertices;
	Vector3 v1, v2;
	List<Vector3> normals;
	List<Vector2> uv;
	List<int> triangles;

	float sides;

	public int side;
	float timer;
	Vector3 average;

	// Use this for initialization
	void Start () {
		average = Vector3.zero;
	}

	/// <summary>
	/// The lists are created here because Awake runs before OnEnable, which calls MakeShape and
	/// fills them.
	/// </summary>
	void Awake()
	{
		vertices = new List<Vector3>();
		normals = new List<Vector3>();
		uv = new List<Vector2>();
		triangles = new List<int>();
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;

		if (sides != GameManagerScript.sides)
		{
			MakeShape();
		}

		average = (v1 + v2) / 2;
		// Vector3.Slerp clamps its fraction to 0..1, so from timer 0.5 on, both corners sit on the
		// midpoint; at timer 0.25 each is halfway there.
		vertices[ 1 ] = Vector3.Slerp( v1, average, timer / 0.5f );
		vertices[ 2 ] = Vector3.Slerp( v2, average, timer / 0.5f );

		Mesh mesh = gameObject.GetComponent<MeshFilter>().mesh;

		mesh.vertices = vertices.ToArray();

		gameObject.GetComponent<MeshFilter>().mesh = mesh;
	}

	void OnEnable()
	{
		MakeShape();

		timer = 0;

		Invoke( "Complete", 0.5f );
	}

	void MakeShape()
	{
		Mesh mesh = gameObject.GetComponent<MeshFilter>().mesh;

		mesh.Clear();
		vertices.Clear();
		vertices.TrimExcess();
		normals.Clear();
		normals.TrimExcess();
		uv.Clear();
		uv.TrimExcess();
		triangles.Clear();
		triangles.TrimExcess();

		int vertexCount = vertices.Count;

		vertices.Add( Vector3.zero );
		normals.Add( Vector3.up );
		uv.Add( Vector2.zero );

		// Corners lie 12 units out (radius 6 doubled); with 5 sides and side 2 they are yawed to
		// 144 and 216 degrees, and Min keeps the second corner at no more than 360.
		v1 = Quaternion.Euler( 0, 360f / GameManagerScript.sides * side, 0 ) * ( Vector3.right * radius * 2f );
		vertices.Add( v1 );
		normals.Add( Vector3.up );
		uv.Add( new Vector2( 0f, 0.5f ) );

		v2 = Quaternion.Euler( 0, Mathf.Min( 360f, 360f / GameManagerScript.sides * ( side + 1 ) ), 0 ) * ( Vector3.right * radius * 2f );
		vertices.Add( v2 );
		normals.Add( Vector3.up );
		uv.Add( new Vector2( 0.5f, 0f ) );

		int[] indices = { vertexCount, vertexCount + 1, vertexCount + 2 };
		triangles.AddRange( indices );

		mesh.vertices = vertices.ToArray();
		mesh.normals = normals.ToArray();
		mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		
		gameObject.GetComponent<MeshFilter>().mesh = mesh;

		sides = GameManagerScript.sides;
	}

	void Complete()
	{
		gameObject.SetActive( false );
	}
}
