/*
 * Shifts this object half a unit left when the screen is exactly 800 pixels wide, rechecking only
 * on width changes.
 */
using UnityEngine;

public class DollShift : MonoBehaviour {
	Transform thisTransform;
	int oldWidth;
	
	void Start () {
		thisTransform=transform;
	}
	
	void Update () {
		if (oldWidth!=Screen.width){
			oldWidth=Screen.width;
			if (oldWidth==800){
				thisTransform.localPosition=new Vector3(-0.5f,0,0);
			}
			else {
				thisTransform.localPosition=new Vector3(0f,0,0);
			}
		} 
	}
}
