/*
 * Makes a projectile explode on its first 2D collision. It spawns an optional explosion effect
 * that is removed after three seconds and destroys itself. If the struck object has a Rigidbody2D,
 * it also sets that body's velocity and destroys the object 0.1 seconds later.
 */
using UnityEngine;

public class EggBomb : MonoBehaviour
{
    public GameObject explosionPrefab;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnCollisionEnter2D(Collision2D col)
    {
            if (explosionPrefab!=null){ 
        GameObject explosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        Destroy(explosion, 3);              
            }

            // The removal happens at the end of the frame, so the rest of this method still runs.
            Destroy(gameObject);
      
            Rigidbody2D hitRigidbody = col.transform.GetComponent<Rigidbody2D> ();
            if (hitRigidbody != null) {
		    hitRigidbody.velocity = new Vector3 (3, -3, 0) * 4;
            Destroy(col.gameObject, 0.1f);
		    // This overwrites the assignment two lines up within the same call, so the struck body
		    // is left moving at (-12, -12).
		    hitRigidbody.velocity = new Vector3 (-3, -3, 0) * 4;

            }
    }
}
