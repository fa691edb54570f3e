using UnityEngine;

public class DestroyForce : MonoBehaviour {

	float time;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		time += Time.deltaTime;
		
		// Lifetime is one second of scaled game time.
		if (time >= 1.0f) {
			Destroy (gameObject);
		}
	}
}
