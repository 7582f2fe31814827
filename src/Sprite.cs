/*
 * Builds a single-quad mesh of a given size around an anchor point and rebuilds it whenever the
 * screen width or height changes. Awake and each resize call applyMeshChanges, which records the
 * base material, optionally positions the sprite by screen percentage, and calls Start to replace
 * the mesh. OnDestroy frees the last mesh. Helper methods resize from the texture or a factor,
 * toggle a trigger collider, and swap between the two materials.
 */
using UnityEngine;

[RequireComponent (typeof(MeshRenderer))]
[RequireComponent (typeof(MeshFilter))]
[ExecuteInEditMode]
public class Sprite : MonoBehaviour {
	public bool manyMaterials=false;
	public Material secondMaterial;
	public Vector2 size, anchor=new Vector2(0.5f,0.5f);
	public bool posInProcents=false;
	public Vector2 pos=new Vector2(0,0);
	public bool leftRightSide=false;
	public bool upDownSide=false;
	public float factor=1.0f;
	float aspectRatio;
	Vector2 oldScreenSize;
	
	public void SwitchMaterial(int index){
		if (index==0)
			renderer.sharedMaterial=firstMaterial;
		if (index==1 && secondMaterial!=null)
			renderer.sharedMaterial=secondMaterial;
	}
	void Awake(){
		meshFilter=GetComponent<MeshFilter>();
		applyMeshChanges();
	}
	
	void Start(){
		// The flags become 0 or 1 and mirror the UVs: with both false, the corners get
		// (0,0),(0,1),(1,1),(1,0).
		Vector2 tempVector2= new Vector2(System.Convert.ToInt32(leftRightSide),System.Convert.ToInt32(upDownSide));
		// Frees the previous mesh before building a new one, so repeated builds do not pile up
		// meshes.
		DestroyImmediate(meshFilter.sharedMesh);
			meshFilter.sharedMesh=CreateMesh(size,
				new Vector2(tempVector2.x,tempVector2.y),
				new Vector2(tempVector2.x,1-tempVector2.y),
				new Vector2(1-tempVector2.x,1-tempVector2.y),
				new Vector2(1-tempVector2.x,tempVector2.y)
				);
	}
	public Material firstMaterial;
	public void applyMeshChanges(){
		// Captured on every rebuild unless the second material is showing, so SwitchMaterial(0)
		// restores the material that was set before the switch.
		if (renderer.sharedMaterial!=secondMaterial)
			firstMaterial=renderer.sharedMaterial;
		Vector2 screenSize=new Vector2();
		screenSize.y=Camera.main.orthographicSize*2.0f;
		// For example, orthographicSize 5 at 1600x900 gives a visible area of about 17.8 by 10.
		screenSize.x=screenSize.y*Screen.width/Screen.height;
		if (posInProcents){
			// pos runs from 0 to 100 percent from the bottom-left edge; pos (50,50) places the
			// sprite at world x,y 0.
			transform.position=new Vector3( screenSize.x/100.0f*pos.x-screenSize.x/2,screenSize.y/100.0f*pos.y-screenSize.y/2,transform.position.z );
		}
		Start();
	}
	MeshFilter meshFilter;
	void OnDestroy(){
		DestroyImmediate(meshFilter.sharedMesh);
	}
	public void SetByAspectX(){
		aspectRatio=(float)renderer.sharedMaterial.mainTexture.width/renderer.sharedMaterial.mainTexture.height;
		size.x=size.y*aspectRatio;
	}
	public void SetByAspectY(){
		aspectRatio=(float)renderer.sharedMaterial.mainTexture.width/renderer.sharedMaterial.mainTexture.height;
		size.y=size.x/aspectRatio;
	}
	public void SetRealSize(){
		size.x=renderer.sharedMaterial.mainTexture.width;
		size.y=renderer.sharedMaterial.mainTexture.height;
	}
	public void MultiplyBy(){
		size.x*=factor;
		size.y*=factor;
	}
	public void addCollider(){
		BoxCollider tempCollider=gameObject.GetComponent<BoxCollider>();
		
		// Adds a trigger box collider when none exists and otherwise removes the existing one.
		if (tempCollider==null)
			gameObject.AddComponent<BoxCollider>().isTrigger=true;
		else DestroyImmediate(tempCollider);
	}
	
	void Update(){
		if (oldScreenSize.x != Screen.width) {
			oldScreenSize.x=Screen.width;
			applyMeshChanges();
		}
		if (oldScreenSize.y != Screen.height){
			applyMeshChanges();
			oldScreenSize.y=Screen.height;
		}
	}
	
	Mesh CreateMesh (Vector2 size, Vector2 tex0, Vector2 tex1, Vector2 tex2, Vector2 tex3){
		Vector3[] vertices=new Vector3[4];
		// Anchor (0.5,0.5) centres the quad; size (4,2) gives corners from (-2,-1) to (2,1).
		vertices[0]= new Vector3(-size.x*anchor.x,-size.y*anchor.y,0);
		vertices[1]= new Vector3(-size.x*anchor.x,size.y*(1f-anchor.y),0);
		vertices[2]= new Vector3(size.x*(1f-anchor.x),size.y*(1f-anchor.y),0);
		vertices[3]= new Vector3(size.x*(1f-anchor.x),-size.y*anchor.y,0);
		Vector2[] uv=new Vector2[4];
		uv[0]=tex0;
		uv[1]=tex1;
		uv[2]=tex2;
		uv[3]=tex3;
		// Two triangles cover the quad, going from bottom-left through top-left to top-right.
		int[] triangles=new int[6] {0,1,2,0,2,3};
		Mesh mesh=new Mesh();
		mesh.vertices=vertices;
		mesh.uv=uv;
		mesh.triangles=triangles;
		return mesh;
	}
}
