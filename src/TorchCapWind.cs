/*
 * Gives a torch cap's rigidbody randomised gusts of force and torque at random intervals and
 * flickers an optional light's intensity.
 */
using UnityEngine;
using System;

public class TorchCapWind : MonoBehaviour {
	public float windTimer = 1;
	public Light light;

	public Vector3 force = new Vector3(0.5f, 0, 1);
	public Vector3 randomForce = new Vector3(1, 0, -5);

	public Vector3 torque = new Vector3(0, 0.25f, 0);
	public Vector3 randomTorque = new Vector3(0, 0.5f, 0);

	public float filter;

	public Rigidbody capRigidbody;

	private float timer;
	private float timer2;

	private Vector3 oldForce = Vector3.zero;
	private Vector3 oldTorque = Vector3.zero;

	private Transform thisTransform;
	
	void Start() {
		thisTransform = transform;
		// Starting at windTimer makes the first FixedUpdate apply a gust.
		timer2 = windTimer;
	}

	void FixedUpdate() {
		timer2 += Time.fixedDeltaTime;

		if(timer2 > windTimer) {
			// Resetting to a random point in [0, windTimer] makes the next gust come 0 to
			// windTimer seconds later.
			timer2 = UnityEngine.Random.value * windTimer;

			if(filter <= 0 || filter >= 1) {
				// Each axis gets its own random factor in [0,1]; with the defaults the z force is
				// 1 - 5r, between -4 and 1.
				capRigidbody.AddForce(force + randomForce.x * Vector3.right * UnityEngine.Random.value + randomForce.y * Vector3.up * UnityEngine.Random.value + randomForce.z * Vector3.forward * UnityEngine.Random.value);
				capRigidbody.AddTorque(torque + randomTorque.x * Vector3.right * UnityEngine.Random.value + randomTorque.y * Vector3.up * UnityEngine.Random.value + randomTorque.z * Vector3.forward * UnityEngine.Random.value);
			} else {
				// A filter strictly between 0 and 1 blends each new gust with the previous one: at
				// 0.8 it keeps 80% of the old force.
				oldForce = (force + randomForce.x * Vector3.right * UnityEngine.Random.value + randomForce.y * Vector3.up * UnityEngine.Random.value + randomForce.z * Vector3.forward * UnityEngine.Random.value) * (1 - filter) + oldForce * filter;
				oldTorque = (torque + randomTorque.x * Vector3.right * UnityEngine.Random.value + randomTorque.y * Vector3.up * UnityEngine.Random.value + randomTorque.z * Vector3.forward * UnityEngine.Random.value) * (1 - filter) + oldTorque * filter;

				capRigidbody.AddForce(oldForce);
				capRigidbody.AddTorque(oldTorque);
			}
		}
	}

	void Update() {
		if(light != null) {
			timer += Time.deltaTime;
			if(timer > 0.3) {
				timer = UnityEngine.Random.value * 0.3f;

				// Intensity lands between 2 and 3 and changes every 0 to 0.3 seconds.
				light.intensity = UnityEngine.Random.value * 1f + 2.0f;
			}
		}
	}
}
