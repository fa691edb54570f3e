/*
 * Runs the level's result and pause screens. A panel is hidden by parking it at x = -5000 and
 * shown by moving it back to its saved position and replaying its Animator state. Each frame it
 * compares the static destroyed counter, which DestructableObject raises, against pig_count. That
 * reveals up to three gold stars and then the success bar. Once PrepareBirds has used all its
 * birds, it instead waits four seconds and shows the fail window. Flags.paused and
 * Flags.dialog_showed block these checks and the pause window while a panel is up.
 */
using UnityEngine;

public class GUIControl : MonoBehaviour
{   
    public GUISkin pause_skin;
    public GameObject canvas;
    public GameObject success;
    public GameObject fail;
    public GameObject starBar;
    public GameObject firework;
    public GameObject gold1; 
    public GameObject gold2;
    public GameObject gold3;
    public static int destroyed;
    Vector3 previous_pos;
    Vector3 success_previous;
    Vector3 startbar_pos;
    int pig_count=3;
    Vector3[] gold_previous = new Vector3[3] ;
    int gold_showed;
    int[] show_gold;
    float finish_wait;
    void Start()
    {   
        float screenRatio = (float)Screen.width / Screen.height;
        // A narrower screen gives a larger orthographic size: a 16:9 screen (ratio about 1.78)
        // gives about 3.02, and a 4:3 screen (about 1.33) gives about 3.47.
        Camera.main.orthographicSize=2.4f+(2.4f-screenRatio);


        previous_pos =  canvas.transform.localPosition;
        canvas.transform.localPosition = new Vector3(-5000, 0, 0);

        success_previous =  success.transform.localPosition;
        success.transform.localPosition = new Vector3(-5000, 0, 0);

        // The fail panel is later shown at the success panel's saved position, so its own starting
        // position is never stored.
        fail.transform.localPosition = new Vector3(-5000,0,0);

        startbar_pos = starBar.transform.localPosition;
        destroyed = 0; 

        gold_showed = 0;
        show_gold = new int[3];
        for(int i=0;i<3;i++){show_gold[i]=0;}

        gold_previous[0] = gold1.transform.localPosition;
        gold_previous[1] = gold2.transform.localPosition;
        gold_previous[2] = gold3.transform.localPosition;

        gold1.transform.localPosition= new Vector3(-5000, 0, 0);
        gold2.transform.localPosition= new Vector3(-5000, 0, 0);
        gold3.transform.localPosition= new Vector3(-5000, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        // Because && short-circuits, finish_wait only accumulates while all the earlier conditions
        // hold. Once the fail window opens it sets paused, and this branch stops.
        if(PrepareBirds.bird_index == PrepareBirds.birds_count && destroyed < pig_count && Flags.paused == 0 &&Flags.dialog_showed == 0&&(finish_wait+=Time.deltaTime)>=4){showFailWindow(); return;}

        for(int i=0;i<3;i++){
        // Integer division sets the thresholds, so pig_count 3 gives 1, 2 and 3 destroyed pigs for
        // the three stars.
        if(destroyed>=(pig_count/3)*(i+1) && show_gold[i]==0){show_gold[i]=1;}
        }
        for(int i=0;i<3;i++){
        if(show_gold[i]==1) {
            showGoldAnimation(i);
            gold_showed+=1;
            // Each star's entry moves from 0 (hidden) to 1 (due) to -1 (shown), so its animation
            // plays only once.
            show_gold[i]=-1;
        }
        }
        // gold_showed can only reach pig_count here because pig_count equals the three stars.
        // Resetting it keeps the bar from being shown again.
        if(gold_showed==pig_count){showSuccessBar(); gold_showed=0;}
                          
        
      
    }
    void showGoldAnimation(int index){
        if(index==0){
        gold1.transform.localPosition = gold_previous[0];
        Animator animator = gold1.transform.GetComponent<Animator> ();
        animator.Rebind();
        animator.Play("gold1",0);
        }else if(index==1){
        gold2.transform.localPosition = gold_previous[1];
        Animator animator = gold2.transform.GetComponent<Animator> ();
        animator.Rebind();
        animator.Play("gold2",0);
        }else if(index ==2){
        gold3.transform.localPosition = gold_previous[2];
        Animator animator = gold3.transform.GetComponent<Animator> ();
        animator.Rebind();
        animator.Play("gold3",0);
        }
    }
    void showFailWindow(){
        
        fail.transform.localPosition =  success_previous;
        Animator animator = fail.transform.GetComponent<Animator> ();
        animator.Rebind();
        animator.Play("successAnim",0);
        Flags.paused=1;
    }
    void showSuccessBar(){
        
        success.transform.localPosition =  success_previous;
        Animator animator = success.transform.GetComponent<Animator> ();
        animator.Rebind();
        animator.Play("successAnim",0);
        Flags.paused=1;
    }
    public void showPausewindow(){
        if(Flags.dialog_showed ==1 || Flags.paused == 1 ) return;

        canvas.transform.localPosition=previous_pos;
        Animator animator = canvas.transform.GetComponent<Animator> ();
        animator.Rebind();
        animator.Play("quitAnim",0);
        Flags.paused =1;
    }
    public void closePausewindow(){
        canvas.transform.localPosition=new Vector3(-5000, 0, 0);
        Flags.paused = 0;
    }
    public void gotoMenu(){
        canvas.transform.localPosition=new Vector3(-5000, 0, 0);
        // This leaves Flags.paused at 1, because showFailWindow sets it.
        showFailWindow();
    }
    public void RetryMode()
    {
      Application.LoadLevel(1);
  }
   public void NextMode()
  {
      Application.LoadLevel (1);
  } 

}
