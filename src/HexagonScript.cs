/*
 * Builds and tints the play polygon. MakeHexagon fans one triangle per side out from the centre to
 * corners at twice the radius. It runs whenever the shared side count changes and when NewGame is
 * received. Update colours the material with the current cycle colour, halved when inverse is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class HexagonScript : MonoBehaviour {

	public float radius = 1f;

	public bool inverse;

	private GameObject gameManager;

	float sides;

	List<Vector3> vertices;
	List<Vector3> normals;
	List<Vector2> uv;
	List<int> triangles;

	void Awake()
	{
		vertices = new List<Vector3>();
		normals = new List<Vector3>();
		uv = new List<Vector2>();
		triangles = new List<int>();
	}

	// Update is called once per frame
	void Update ()
	{

		if (sides != GameManagerScript.sides)
		{
			MakeHexagon();
		}

		Color color = GameManagerScript.currentColor;

		if (inverse)
		{
			// Inverse halves red, green and blue, and alpha comes out as 1 from the three-argument
			// constructor.
			color = new Color( color.r * 0.5f, color.g * 0.5f, color.b * 0.5f );
		}

		renderer.material.SetColor( "_Color", color );
	}

	void NewGame ()
	{
		MakeHexagon();
	}

	void MakeHexagon()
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

		sides = GameManagerScript.sides;

		// Each triangle gets its own three vertices rather than sharing the centre, so its UVs can
		// differ from those of its neighbours.
		for (int i = 0; i < sides; i++)
		{
			int vertexCount = vertices.Count;

			vertices.Add( Vector3.zero );
			normals.Add( Vector3.up );

			// UV offsets alternate per triangle, and the last triangle, if even, takes a third
			// offset instead of matching the even first triangle it meets at 360 degrees; with 5
			// sides, triangles 0 and 2 use (0.5,0), 1 and 3 use (0.5,0.5), and 4 uses (0,0.5).
			Vector2 tempUV = ( i % 2 == 0 ) ? new Vector2( 0.5f, 0 ) : new Vector2( 0.5f, 0.5f );

			if (i + 1 >= (int)sides && i % 2 != 1)
			{
				tempUV = new Vector2( 0, 0.5f );
			}

			uv.Add( tempUV );

			vertices.Add( Quaternion.Euler( 0, 360f / sides * i, 0 ) * ( Vector3.right * radius * 2f ) );
			normals.Add( Vector3.up );
			uv.Add( new Vector2( 0f + tempUV.x, 0.5f + tempUV.y ) );

			vertices.Add( Quaternion.Euler( 0, Mathf.Min( 360, 360f / sides * ( i + 1 ) ), 0 ) * ( Vector3.right * radius * 2f ) );
			normals.Add( Vector3.up );
			uv.Add( new Vector2( 0.5f + tempUV.x, 0f + tempUV.y ) );

			int[] indices = { vertexCount, vertexCount + 1, vertexCount + 2 };
			triangles.AddRange( indices );

		}

		mesh.vertices = vertices.ToArray();
		mesh.normals = normals.ToArray();
		mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();

		mesh.RecalculateBounds();

		gameObject.GetComponent<MeshFilter>().mesh = mesh;
	}
}
