/*
 * Spawns birds at the pivot and keeps shared level state in statics. The boxes and their starting
 * positions are saved for Menu.StartAgain to restore, and the bird index and count are read by
 * GUIControl and Menu. Update spawns a new bird whenever bird_index changes and is still below
 * birds_count.
 */
using UnityEngine;

public class PrepareBirds : MonoBehaviour
{
    public static int bird_index;
    public static int birds_count;
    public static Vector3[] box_position;
    public static GameObject[] boxes_mut;
    public GameObject[] birds;
    public GameObject[] boxes;
    public GameObject pivot;
    public static int previous_index;
    Rigidbody2D rb;
    // Start is called before the first frame update
    void Start()
    {   
        int count = 0;
        foreach (GameObject box in boxes){count++;}
        boxes_mut = new GameObject[count];
        box_position = new Vector3[count];
        for(int i=0;i<count;i++){
            box_position[i] = boxes[i].transform.localPosition;
            boxes_mut[i] = boxes[i];
        }
        // The count is fixed at 4, whatever the length of the birds array.
        birds_count = 4;
        bird_index = 0;       
        // Making the indices equal stops Update from spawning a second bird on the first frame.
        previous_index = bird_index;
        setBirdPosition();
    }
    void setBirdPosition(){
        rb = birds[bird_index].GetComponent<Rigidbody2D> ();
        // The body type is set on the referenced object before it is cloned, so the new instance
        // starts kinematic.
        rb.bodyType = RigidbodyType2D.Kinematic;
        Instantiate(birds[bird_index], pivot.transform.localPosition, pivot.transform.localRotation);
    }

    // Update is called once per frame
    void Update()
    { 
        if(bird_index!=previous_index && bird_index < birds_count){
          previous_index = bird_index;
          setBirdPosition();
        }
    }
}
