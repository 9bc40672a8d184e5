/*
 * Builds a flat polygon mesh whose corners sit at distances set by per-corner stat values, like a
 * radar chart, and eases those values toward goals. Start clamps the stats to 0..1 and builds the
 * first mesh. Each Update steps the stats toward the goals stored by SetGoalValues, then rebuilds
 * the vertices, triangles, normals and UVs in the same Mesh. Goals start at zero, so until
 * SetGoalValues runs the shape shrinks toward minimumExtent.
 */
using UnityEngine;

public class StatCircle : MonoBehaviour {
	
	public int sides;
	/// <summary>
	/// Needs at least max(sides, 5) entries, because the corners read indices 0..sides-1 and the
	/// easing reads indices 0..4.
	/// </summary>
	public float[] statProgression;
	
	public float minimumExtent = 1f;
	public float maximumExtent = 5f;
	private MeshFilter meshFilter;
	private float firstAngle = 270f;
	private float[] goals = new float[5];
	private float goalSpeed = 0.75f;
	
	private float[] randomSpeed;
	// Use this for initialization
	void Start () {
		for(int i = 0; i < statProgression.Length; i++){
			statProgression[i] = Mathf.Clamp01(statProgression[i]);
		}
		meshFilter = GetComponent<MeshFilter>();
		sides = Mathf.Clamp(sides, 3, 9);
		Mesh newMesh = new Mesh();
		newMesh.Clear();
		meshFilter.mesh = newMesh;
		Vector3[] newVerts = new Vector3[sides + 1];
		newVerts[0] = Vector3.zero;
		// With sides = 5 the corners sit at 270, 198, 126, 54 and -18 degrees, stepping clockwise.
		for(int i = 1; i <= sides; i++){
			// Starting at 270 puts the first rim vertex straight down.
			float angle = firstAngle - 360f / sides * (i - 1);
			// Mathf.Lerp clamps t, so with the defaults a stat of 0.5 gives extent 3, and a stat
			// above 1 still stops at 5.
			float extent = Mathf.Lerp(minimumExtent, maximumExtent, statProgression[i-1]);
			newVerts[i] = new Vector3(Mathf.Cos(Mathf.Deg2Rad*angle)*extent, Mathf.Sin(Mathf.Deg2Rad*angle)*extent, 0f);
		}
		int[] newTris = new int[sides * 3];
		// Fan triangles are (centre, i, i+1), and the last one wraps back to vertex 1; with five
		// sides it is (0, 5, 1).
		for(int i = 1; i <= sides; i++){
			if(i != sides){
				newTris[(i-1) * 3] = 0;
				newTris[(i-1) * 3 + 1] = i;
				newTris[(i-1) * 3 + 2] = i + 1;
			}else{
				newTris[(i-1) * 3] = 0;
				newTris[(i-1) * 3 + 1] = i;
				newTris[(i-1) * 3 + 2] = 1;
			}
		}
		Vector3[] newNormals = new Vector3[sides + 1];
		for(int i = 0; i <= sides; i++){
			newNormals[i] = -Vector3.forward;
		}
		
		Vector2[] newUVs = new Vector2[newVerts.Length];
		for(int i = 0; i < newUVs.Length; i++){
			// The UVs reuse the local x/y positions, so they span roughly ±maximumExtent rather
			// than 0..1.
			newUVs[i] = new Vector2(newVerts[i].x, newVerts[i].y);
		}
		newMesh.vertices = newVerts;
		newMesh.triangles = newTris;
		newMesh.normals = newNormals;
		newMesh.uv = newUVs;
	}
	
	// Update is called once per frame
	void Update () {
		// The mesh is rebuilt every frame so the eased stat values show up right away.
		UpdateGoalValues();
		sides = Mathf.Clamp(sides, 3, 9);
		Mesh newMesh = meshFilter.mesh;
		newMesh.Clear();
		meshFilter.mesh = newMesh;
		Vector3[] newVerts = new Vector3[sides + 1];
		newVerts[0] = Vector3.zero;
		for(int i = 1; i <= sides; i++){
			float angle = firstAngle - 360f / sides * (i - 1);
			float extent = Mathf.Lerp(minimumExtent, maximumExtent, statProgression[i-1]);
			newVerts[i] = new Vector3(Mathf.Cos(Mathf.Deg2Rad*angle)*extent, Mathf.Sin(Mathf.Deg2Rad*angle)*extent, 0f);
		}
		int[] newTris = new int[sides * 3];
		for(int i = 1; i <= sides; i++){
			if(i != sides){
				newTris[(i-1) * 3] = 0;
				newTris[(i-1) * 3 + 1] = i;
				newTris[(i-1) * 3 + 2] = i + 1;
			}else{
				newTris[(i-1) * 3] = 0;
				newTris[(i-1) * 3 + 1] = i;
				newTris[(i-1) * 3 + 2] = 1;
			}
		}
		Vector3[] newNormals = new Vector3[sides + 1];
		for(int i = 0; i <= sides; i++){
			newNormals[i] = -Vector3.forward;
		}
		
		Vector2[] newUVs = new Vector2[newVerts.Length];
		for(int i = 0; i < newUVs.Length; i++){
			newUVs[i] = new Vector2(newVerts[i].x, newVerts[i].y);
		}
		newMesh.vertices = newVerts;
		newMesh.triangles = newTris;
		newMesh.normals = newNormals;
		newMesh.uv = newUVs;
	}
	
	private void UpdateGoalValues(){
		for(int i = 0; i < 5; i++){
			if(goals[i] > statProgression[i]){
				// Steps up at goalSpeed per second without passing the goal. Going from 0.2 toward
				// 0.5 with deltaTime 0.1 gives 0.275.
				statProgression[i] = Mathf.Clamp(statProgression[i] + Time.deltaTime * goalSpeed, 0f, goals[i]);
			}else if(goals[i] < statProgression[i]){
				statProgression[i] = Mathf.Clamp(statProgression[i] - Time.deltaTime * goalSpeed, goals[i], 1f);
			}
		}
	}
	
	public void SetGoalValues(float vert0, float vert1, float vert2, float vert3, float vert4){
		goals[0] = vert0;
		goals[1] = vert1;
		goals[2] = vert2;
		goals[3] = vert3;
		goals[4] = vert4;
	}
	
	/// <summary>
	/// Reads only the first five entries.
	/// </summary>
	public void SetGoalValues(float[] values){
		SetGoalValues(values[0],values[1],values[2],values[3],values[4]);
	}
}
