/*
 * Builds a quad mesh centred on the pivot and textured with a pixel rectangle of mat's texture,
 * rebuilding it every frame when uvAnimated to step through a grid of frames. Start creates the
 * MeshFilter and its mesh, and it must run before BuildMesh or Change, which both write into that
 * mesh.
 */
using UnityEngine;

public class IdiotSprite : MonoBehaviour
{
	
	public Material mat;
	public Vector2 size;
	MeshFilter mF;
	MeshRenderer mR;
	public Vector2 bottomLeftPixel;
	Vector2 shift = Vector3.zero;
	public float shiftAmount = 0.5f;
	public bool shiftHalfPixel;
	public bool invertHalfPixel;
	public bool flipHoriz;
	public bool flipVert;
	
	Vector2[] wholeSpriteUvs = new Vector2[4];
	
	public bool uvAnimated;
	public int rows;
	public int columns;
	public int framesPerSecond;
	
	// Use this for initialization
	void Start()
	{
		mF = gameObject.AddComponent<MeshFilter>();
		mR = gameObject.GetComponent<MeshRenderer>();
		
		if(!mR)
		{
			mR = gameObject.AddComponent<MeshRenderer>();
		}	
		
		mR.material = mat;
		
		mF.mesh = new Mesh();
		BuildMesh();
	}
	
	void Update()
	{
		if(uvAnimated)
		{
			BuildMesh();
		}
	}
	
	void BuildMesh()
	{
		Vector2 fullSizeTexturePixels = new Vector2(mat.mainTexture.width, mat.mainTexture.height);
		
		// With the default shiftAmount of 0.5, this becomes a half-texel shift; invertHalfPixel
		// negates it.
		if(shiftHalfPixel)
		{
			shift = new Vector2(1 / fullSizeTexturePixels.x, 1 / fullSizeTexturePixels.y);
		}
		
		shift *= shiftAmount;
		
		if(invertHalfPixel)
		{
			shift *= -1;
		}
		
		Vector3[] myVerts = new Vector3[4];
		Vector3[] myNorms = new Vector3[4];
		Vector2[] myTexUvs = new Vector2[4];
		int[] myTris = new int[6];
			
			
		myVerts[0] = Vector3.up * size.y;
		myVerts[1] = Vector3.up * size.y + Vector3.right * size.x;
		myVerts[2] = Vector3.right * size.x;
		myVerts[3] = Vector3.zero;
		
		// Reversing the vertex order leaves the UVs unchanged, so the image flips vertically and
		// the triangle winding reverses.
		if(flipVert)
		{
			myVerts[3] = Vector3.up * size.y;
			myVerts[2] = Vector3.up * size.y + Vector3.right * size.x;
			myVerts[1] = Vector3.right * size.x;
			myVerts[0] = Vector3.zero;
		}
		
		//slide
		
		for(var x = 0; x < 4; x ++)
		{
			// Centres the quad on the pivot: a size of (32, 16) spans (-16, -8) to (16, 8).
			myVerts[x] -= new Vector3(size.x * 0.5f, size.y * 0.5f, 0);
			myNorms[x] = Vector3.forward;
			
		}
		
		Vector2 bottomLeftUvs;
		
		// Pixel rows count down from the top. With a 256-high texture and bottomLeftPixel.y = 63,
		// v = (256 - 63 - 1) / 256 = 0.75.
		bottomLeftUvs = new Vector2(bottomLeftPixel.x, (fullSizeTexturePixels.y - bottomLeftPixel.y - 1));
		bottomLeftUvs.x *= (1 / fullSizeTexturePixels.x);
		bottomLeftUvs.y *= (1 / fullSizeTexturePixels.y);
		//pretend top left is 0,0 even though it's not, ok	
		
		wholeSpriteUvs[0] = Vector2.up  * (size.y  / fullSizeTexturePixels.y ) + shift + bottomLeftUvs;
		wholeSpriteUvs[1] = new Vector2(size.x   / fullSizeTexturePixels.x ,    size.y   / fullSizeTexturePixels.y ) + shift + bottomLeftUvs;
		wholeSpriteUvs[2] = Vector2.right  * (size.x / fullSizeTexturePixels.x) + shift + bottomLeftUvs;
		wholeSpriteUvs[3] = Vector2.zero + shift + bottomLeftUvs;
			
		if(uvAnimated)
		{
			// The whole sprite is a sheet of rows x columns cells, shown left to right from the top
			// row, framesPerSecond cells a second.
			int frame = (int)(Time.time * framesPerSecond) % (rows * columns);
			Vector2 cell = new Vector2((wholeSpriteUvs[1].x - wholeSpriteUvs[3].x) / columns, (wholeSpriteUvs[1].y - wholeSpriteUvs[3].y) / rows);
			Vector2 corner = wholeSpriteUvs[3] + new Vector2(frame % columns * cell.x, (rows - 1 - frame / columns) * cell.y);
			myTexUvs[0] = corner + Vector2.up * cell.y;
			myTexUvs[1] = corner + cell;
			myTexUvs[2] = corner + Vector2.right * cell.x;
			myTexUvs[3] = corner;
		}
			
		else
		{	
			myTexUvs[0] =  wholeSpriteUvs[0];
			myTexUvs[1] =  wholeSpriteUvs[1];
			myTexUvs[2] =  wholeSpriteUvs[2];
			myTexUvs[3] =  wholeSpriteUvs[3];
		}
		

		// The two triangles share the 0–2 diagonal and together cover the quad.
		myTris[0] = 0;
		myTris[1] = 1;
		myTris[2] = 2;
		
		myTris[3] = 0;
		myTris[4] = 2;
		myTris[5] = 3;		
		
		mF.mesh.Clear();
		mF.mesh.vertices = myVerts;
		mF.mesh.normals = myNorms;
		mF.mesh.uv = myTexUvs;
		mF.mesh.triangles = myTris;
	}
	
	public void Change(Vector2 _size, Vector2 _bottomLeft)
	{
		size = _size;
		bottomLeftPixel = _bottomLeft;
		// Rebuilds immediately so the new region shows without waiting for Update.
		BuildMesh();
	}
}
