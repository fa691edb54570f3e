using UnityEngine;

public class Bird_underlay : MonoBehaviour {

	GameObject bird;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (Bird.canDrag) {
			// Requires an object tagged "Bird" while dragging is allowed.
			bird = GameObject.FindWithTag ("Bird");
			// Trails the bird by a fixed offset and matches its aim angle.
			transform.localPosition = new Vector3(bird.transform.localPosition.x - 0.2f, bird.transform.localPosition.y - 0.1f, 0);
			transform.localRotation = Quaternion.Euler (0.0f, 0.0f, Bird.alpha);
		}
		else {
			// send the underlay to {-1000, 0}
			transform.localPosition = new Vector3(-1000f, 0, 0);
		}
	}
}
