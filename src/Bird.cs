/*
 * A slingshot projectile. Dragging it moves it within springRange of the pivot, turns and flips it
 * to face the launch direction, and lays out a preview arc from pooled circle objects. Releasing,
 * or letting the shared timer run out, makes the body dynamic, launches it opposite the pull with
 * speed scaled by pull length, and destroys the arc. During flight one click fires a name-specific
 * ability. Any collision starts a two-second removal that advances PrepareBirds.bird_index once.
 * Bird_underlay reads the static canDrag and alpha.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class Bird : MonoBehaviour {
	
	public float springRange;
	
	public GameObject exp;
	public GameObject bomb;
	public GameObject circle;
	
	/// <summary>
	/// Static and shared by every bird; set false on launch, which blocks further drags and moves
	/// the underlay off-screen.
	/// </summary>
	public static bool canDrag = true;
	public static float alpha;
	/// <summary>
	/// Seconds left while dragging; reset only in Start, so it counts down across repeated drags of
	/// the same bird.
	/// </summary>
	public static float timer;

	float time;
	float maxVel;
	float v0;
	
	int destroy_flag;
	int isFlying;
	int pathCnt;
	int timeFlow;	
	
	Transform pivot;
	GameObject[] path;
	
	Vector3 previous;
	Vector3 present;	
	Rigidbody2D rb;
	Vector3 dis;

	/// <summary>
	/// Facing state: 0 unflipped, 1 about to flip, -1 flipped. Pulling rightward flips the x scale
	/// once and stores -1; pulling back leftward flips it again and stores 0.
	/// </summary>
	int scale_change;
	int increased;
	int special_ability;
	
	void Start() {
		pivot = GameObject.Find("Pivot_").transform;
		destroy_flag = 0;
		isFlying = 0;
		maxVel = 13f;
		alpha = 0;
		timer = 3;
		timeFlow = 0;
		canDrag = true;
		pathCnt = 100;
		path = new GameObject[pathCnt];
		for (int i = 0; i < pathCnt; i++) {
			path[i] = Instantiate (circle, new Vector3(-1000f, 0, 0f), Quaternion.identity);	
		}	
	}
	
	void OnMouseDrag() {
		
		if (Flags.dialog_showed == 1 || Flags.paused == 1) {
			return;
		}
		
		if (!canDrag) {
			return; // cannot drag
		}
		
		timeFlow = 1;
		rb = GetComponent<Rigidbody2D> ();
		// Offset of the pointer from the pivot, clamped below. With springRange 2, a pointer 3
		// units away leaves dis at length 2.
		dis = Camera.main.ScreenToWorldPoint(Input.mousePosition) - pivot.localPosition;
		dis.z = 0;

		if (dis.magnitude > springRange) {
			dis = dis.normalized*springRange;
		}
		transform.position = dis + pivot.localPosition;
		v0 = dis.magnitude*130;
		// Angle of the launch direction, the opposite of the pull. Pulling straight left gives dis
		// (-1,0) and alpha 0.
		alpha = Mathf.Atan2(-dis.y, -dis.x) * Mathf.Rad2Deg;

		
		if (alpha > -90 && alpha < 90){		
			transform.localRotation = Quaternion.Euler(0.0f, 0.0f, alpha);
			if (scale_change == -1){
				transform.localScale = new Vector3(-1 * transform.localScale.x, transform.localScale.y, transform.localScale.z);
				scale_change = 0;
			}
		}			
		else {
			if (scale_change == 0)
				scale_change = 1;
			transform.localRotation = Quaternion.Euler(0.0f, 0.0f, alpha + 180f);
			if (scale_change == 1){
				transform.localScale = new Vector3(-1 * transform.localScale.x, transform.localScale.y, transform.localScale.z);
				scale_change = -1;
			}
		}
		
		// Rough flight-time estimate; when alpha is negative, time is negative and the arc falls
		// back to 20 points.
		float time = v0 * Mathf.Sin(alpha*Mathf.Deg2Rad) / 9.8f;
		int path_length = (int) Mathf.Ceil(time) + 20;
		if (path_length < 20)
			path_length = 20;
			
		
		// Parks every pooled point off-screen so points from a longer previous arc do not linger.
		for (int i = 0; i < pathCnt; i++) {
			path[i].transform.position = new Vector3(-1000f, 0, 0f);
		}
		
		int p_index = 0;
		float p_size = 0.15f;
			
		float t = 0f;
		// Steps t by 0.2; x moves t units toward the launch side, and y follows the projectile
		// formula divided by the same 130 used for v0. Step 0 is skipped, so path_length points
		// yield path_length-1 markers, each 0.002 smaller, 0.11 after 20.
		for (float u = 0; u < path_length; u++, t += 0.2f){
			float y = (v0 * Mathf.Sin(alpha*Mathf.Deg2Rad) * t - 4.9f * t * t) / 130;

			if (u != 0) {
				if (alpha > -90 && alpha < 90) {		
					path[p_index].transform.position = new Vector3(pivot.localPosition.x+ t, pivot.localPosition.y + y, 0f);
				}
				else {
					path[p_index].transform.position = new Vector3(pivot.localPosition.x- t, pivot.localPosition.y + y, 0f);
				}
				
				path[p_index++].transform.localScale = new Vector3(p_size, p_size, 1f);
				p_size = p_size - 0.002f;
			}
		}
	}

	void OnMouseUp() {
		timeFlow = 0;
		if (Flags.dialog_showed == 1 || Flags.paused == 1) {
			return;
		}
		if (!canDrag) {
			return; // cannot drag
		}
		
		canDrag = false;
		// Child index 1 is the circle shown while the bird sits on the pivot.
		Destroy(transform.GetChild(1).gameObject); // erase the circle of the birds stayed on the pivot
		rb.bodyType = RigidbodyType2D.Dynamic;
		if (transform.name == "Bird_Bomb(Clone)")
			rb.mass = 3;
		// Full pull gives speed maxVel: with springRange 2, a pull of 2 launches at 13 and a pull
		// of 1 at 6.5.
		rb.velocity = -dis.normalized * maxVel * dis.magnitude / springRange;
		// Baseline for the travel direction that the abilities derive later.
		previous = transform.localPosition;
		isFlying = 1;
		for (int i = 0; i < pathCnt; i++) {
			Destroy (path[i]);
		}
	}
	
	/// <summary>
	/// Any contact starts the removal countdown and disables the click ability.
	/// </summary>
	void OnCollisionEnter2D(Collision2D col) { 
		time = 0;
		destroy_flag = 1;
		special_ability = 1;
	}

	void OnGUI() {
	
	}

	void Update() {
		
		if (destroy_flag == 1) {			
			time += Time.deltaTime;
			// increased keeps the bird index from advancing more than once in the
			// one-to-two-second window.
			if (time >= 1.0f && time < 2.0f && increased == 0) {
				PrepareBirds.bird_index++;
				increased = 1;
			}
			if (time >= 2.0f) {
				Destroy(gameObject);
				destroy_flag = 0;
			} 
		}				
	
		// timeFlow is set while dragging and cleared on release, so the countdown runs only during
		// a drag.
		if (timeFlow == 1) {
			timer -= Time.deltaTime;
			if (timer <= 0) {
				OnMouseUp ();
				return;
			}
		}
		
		if (isFlying == 1) {
			present = transform.localPosition;
			
			// Only the first click in flight fires, and only before any collision.
			if (Input.GetMouseButtonDown (0) && special_ability == 0) {

				if (transform.name == "Bird_Yellow(Clone)") {
					// Direction is the displacement since launch with y mirrored; speed is 1.3
					// times the launch speed for the same pull.
					Vector3 actual_vel = present - previous;					
					actual_vel = new Vector3(actual_vel.x, -actual_vel.y, 0);
					rb.velocity = actual_vel.normalized * maxVel * 1.3f * dis.magnitude / springRange;
				}
				else if (transform.name == "Bird_angry(Clone)") {
					// Spawns 2.5 units to the right, drifts at speed 2 along the travel direction
					// and is removed after one second.
					GameObject explosion = Instantiate (exp, new Vector3 (transform.localPosition.x + 2.5f, transform.localPosition.y, 0), transform.localRotation);
					Rigidbody2D ex_rb = explosion.transform.GetComponent<Rigidbody2D> ();
					ex_rb.velocity = (present - previous).normalized*2;
					Destroy (explosion, 1f);
				}
				else if (transform.name == "Bird_White(Clone)"){					
					// Drops the bomb half a unit below the bird.
					Instantiate (bomb, new Vector3 (transform.localPosition.x, transform.localPosition.y - 0.5f, 0), transform.localRotation);
				}
				previous = present;
				special_ability = 1;
			}
		}
	}
}
