/*
 * Makes an object break on 2D collisions. A hit faster than its remaining resistance spawns an
 * optional explosion that lasts three seconds and destroys the object. Slower hits only wear the
 * resistance down. Objects tagged "pig" are counted into GUIControl.destroyed.
 */
using UnityEngine;

public class DestructableObject : MonoBehaviour
{
    public GameObject explosionPrefab;
    float resistance=10;
    bool counted;
    void start()
    {
       
    }
    void OnCollisionEnter2D(Collision2D col)
    {
        
        if (col.relativeVelocity.magnitude > resistance )
        {
        if (explosionPrefab!=null){ 
        GameObject explosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        Destroy(explosion, 3);
        }
        
        // A non-pig object is destroyed after 0.1 s unless the other collider is tagged Egg, in
        // which case only the explosion appears.
        if(col.transform.tag != "Egg" && this.transform.tag != "pig"){ Destroy(gameObject,0.1f); }
        // Destroy takes effect at the end of the frame, so more collisions can arrive first; the
        // counted flag keeps one pig from being counted twice.
        if (this.transform.tag == "pig" && !counted)
        {   
        counted = true;
        GUIControl.destroyed++;
            Destroy(gameObject);
        }
        }
        else
        {
            // Each weaker hit subtracts its speed, so hits of 4 and then 5 leave a resistance of
            // 1, and any later hit faster than 1 breaks the object.
            resistance -= col.relativeVelocity.magnitude;
        }
    }
}
