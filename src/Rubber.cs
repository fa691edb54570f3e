/*
 * Draws one band of the slingshot as a two-point red LineRenderer created in Start. While
 * Bird.canDrag is true, the band runs each frame from a point 0.1 beside the parent's local
 * position to the object named underlay. Otherwise both points are moved to x = -1000 to hide it.
 */
using UnityEngine;

public class Rubber : MonoBehaviour
{   
    public int index;
    public Material mat ;
    LineRenderer lineRenderer;
    GameObject bird_object;
    // Start is called before the first frame update
    void Start()
    {
       lineRenderer =  this.gameObject.AddComponent<LineRenderer>();
       lineRenderer.SetWidth(0.02f,0.02f);
       lineRenderer.material = mat;
       lineRenderer.SetColors(Color.red,Color.red);
       lineRenderer.positionCount = 2;
    }

    // Update is called once per frame
    void Update()
    {
       // A fresh two-point array is filled on every frame, and SetPositions copies it into the
       // renderer.
       Vector3[] pos = new Vector3[2];
       if(!Bird.canDrag) {
           pos[0] = new Vector3(-1000, 0, 0);
           pos[1] = new Vector3(-1000,0,0);
           lineRenderer.SetPositions(pos);
           return;
       }
       bird_object = GameObject.FindWithTag("Bird");
       GameObject underlay = GameObject.Find("underlay");
       // index picks the side. 0 offsets to the right and ends at depth 0. 1 offsets to the left
       // and puts its far end at z = -0.5.
       if(index==0){
          pos[0] = new Vector3(this.transform.parent.localPosition.x+0.1f,this.transform.parent.localPosition.y,0);
          pos[1] = new Vector3(underlay.transform.position.x,underlay.transform.position.y,0.0f);
       }else if (index == 1){
         pos[0] = new Vector3(this.transform.parent.localPosition.x-0.1f,this.transform.parent.localPosition.y,0);
         pos[1] = new Vector3(underlay.transform.position.x, underlay.transform.position.y,-0.5f);
       }

       lineRenderer.SetPositions(pos);
            
    }
}
