/*
 * Draws one column's slice of a ring as a four-vertex mesh and animates it toward a target shape
 * read from GameManagerScript. OnEnable resets state and builds the mesh and its collider. Update
 * lerps the vertices toward their current targets and rebuilds the mesh, then either tints it or,
 * once Hit has been called, shrinks it until Complete deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleScript : MonoBehaviour {
    public int column;
    public float radius;
    public bool primary = false;

    Color obstacleColorMix = new Color(0.3f, 0.3f, 0.3f);
    List<Vector3> vertices;
    List<Vector3> normals;
    List<Vector2> uv;
    List<int> triangles;
    /// <summary>
    /// Set by Hit, this switches Update from tinting to shrinking; OnEnable clears it so a
    /// re-enabled obstacle starts unhit.
    /// </summary>
    bool hit = false;

    public Material normalMaterial;
    public Material hitMaterial;

    void Start() {

    }

    void Awake() {
		vertices = new List<Vector3>();
		normals = new List<Vector3>();
		uv = new List<Vector2>();
		triangles = new List<int>();
    }

    void OnEnable() {
        hit = false;
		transform.localScale = Vector3.one;
		Mesh mesh = gameObject.GetComponent<MeshFilter> ().mesh;
		mesh.Clear ();
        vertices.Clear();
        vertices.TrimExcess();
		normals.Clear ();
        normals.TrimExcess();
		uv.Clear ();
        uv.TrimExcess();
		triangles.Clear ();
        triangles.TrimExcess();

		float sides = GameManagerScript.sides;
        int gate = GameManagerScript.currentGate;

		// Corners span the slices column to column+1 out of sides equal slices, at distance radius
		// - gate (inner edge) and radius + 0.9 - gate (outer edge); for example sides 6, column 2,
		// radius 10 and gate 3 give 120 to 180 degrees at 7 and 7.9 units.
		var p0 = Quaternion.Euler(0, 360f / sides * column, 0) * (Vector3.right * (radius - gate));
		vertices.Add (p0);
		normals.Add (Vector3.up);
		uv.Add (Vector2.zero);

		var p1 = Quaternion.Euler(0, Mathf.Min(360, 360f/sides * (column+1)), 0) * (Vector3.right * (radius - gate));
		vertices.Add (p1);
		normals.Add (Vector3.up);
		uv.Add (new Vector2(0.5f, 0));

		var p2 = Quaternion.Euler(0, 360f / sides * column, 0) * (Vector3.right * ((radius + 0.9f) - gate));
		vertices.Add (p2);
		normals.Add (Vector3.up);
		uv.Add (new Vector2(0f, 0.5f));	

		var p3 = Quaternion.Euler(0, Mathf.Min(360, 360f/sides * (column+1)), 0) * (Vector3.right * ((radius + 0.9f) - gate));
		vertices.Add (p3);
		normals.Add (Vector3.up);
		uv.Add (new Vector2(0.5f, 0.5f));	

		// Two triangles, 0-2-1 and 3-1-2, share the 1-2 edge and together cover the quad.
		int[] indices = { 0, 2, 1, 3, 1, 2 };
		triangles.AddRange (indices);

		mesh.vertices = vertices.ToArray();
		mesh.normals = normals.ToArray();
		mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateBounds ();
		gameObject.GetComponent<MeshFilter> ().mesh = mesh;
		gameObject.GetComponent<MeshCollider> ().sharedMesh = mesh;
    }

    void Update() {
		float sides = GameManagerScript.sides;
        int gate = GameManagerScript.currentGate;

		// Each vertex moves this fraction of its remaining distance per frame, about 0.27 at 60
		// fps; Vector3.Lerp caps the fraction at 1.
		var lerpSpeed = 16f * Time.deltaTime;

		var p0 = Quaternion.Euler(0, 360f / sides * column, 0) * (Vector3.right * (radius - gate));
        // Once the gate has passed this obstacle's radius, its corners collapse toward the origin.
        if (radius < gate) p0 = Vector3.zero;
		vertices[0] = Vector3.Lerp(vertices[0], p0, lerpSpeed);

		var p1 = Quaternion.Euler(0, Mathf.Min(360, 360f/sides * (column+1)), 0) * (Vector3.right * (radius - gate));
        if (radius < gate) p1 = Vector3.zero;
		vertices[1] = Vector3.Lerp(vertices[1], p1, lerpSpeed);

		var p2 = Quaternion.Euler(0, 360f / sides * column, 0) * (Vector3.right * ((radius + 0.9f) - gate));
        if (radius < gate) p2 = Vector3.zero;
		vertices[2] = Vector3.Lerp(vertices[2], p2, lerpSpeed);

		var p3 = Quaternion.Euler(0, Mathf.Min(360, 360f/sides * (column+1)), 0) * (Vector3.right * ((radius + 0.9f) - gate));
        if (radius < gate) p3 = Vector3.zero;
        vertices[3] = Vector3.Lerp(vertices[3], p3, lerpSpeed);

		// Only the MeshFilter gets the moved vertices; the collider keeps the shape set in
		// OnEnable.
		Mesh mesh = gameObject.GetComponent<MeshFilter> ().mesh;
		mesh.Clear ();
		mesh.vertices = vertices.ToArray();
		mesh.normals = normals.ToArray();
		mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateBounds ();
		gameObject.GetComponent<MeshFilter> ().mesh = mesh;

        if (hit) {
            // Shrinks about 7 percent per frame at 60 fps until Complete hides it.
            transform.localScale *= 1f - 4f * Time.deltaTime;
        }
        else {
            var color = primary ? GameManagerScript.harmonicColor : GameManagerScript.currentColor;

            // Adds 0.3 to the red, green and blue channels, lightening the shared color.
            color += obstacleColorMix;
            renderer.material.SetColor("_Color", color);
        }
	}

    public void Hit() {
        // A brief 15 percent pop comes before the shrinking in Update; Complete deactivates the
        // object 0.5 seconds later.
        transform.localScale *= 1.15f;
        Invoke("Complete", 0.5f);
        hit = true;
    }

    void Complete () {
        gameObject.SetActive(false);
    }
}
