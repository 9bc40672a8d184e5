using UnityEngine;

public class SuperTextureShifter : MonoBehaviour {
	public int[] materialNumbers;
	public string[] textureNames;
	public Vector2[] shiftSpeeds;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		for(int i = 0; i < materialNumbers.Length; i++){
			// Index i is used for materials, textureNames and shiftSpeeds alike, so all three
			// arrays must be at least as long as materialNumbers. The shift is added per frame,
			// not scaled by deltaTime.
			renderer.materials[i].SetTextureOffset(textureNames[i], renderer.materials[i].GetTextureOffset(textureNames[i]) + shiftSpeeds[i]);
		}
	}
}
