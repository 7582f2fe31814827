using UnityEngine;

public class RacshasLight : MonoBehaviour {
// declare a public Light object (gets object usually through inspector) 
public Light RLight; 

private float range; 
private float timer; 

void Start () { 

}

void Update () { 
	RLight.range = range; 
	RLight.intensity = range / 10.0f;

	timer += Time.deltaTime; 

	if (timer > 0.1f) { 
		// Every 0.1 s the range moves halfway toward a random integer from 8 to 11. It starts at 0
		// and ramps up, with intensity at about 0.8 to 1.1.
		range = (range * 0.5f) + (Random.Range(8, 12) * 0.5f); 
		timer = 0.0f; 
	} 
} 
}
