/*
 * Button handlers that load scene 0 or 1, quit, or reset the level in place. StartAgain rewinds
 * PrepareBirds' static indices, destroys one clone of each listed bird and one explosion by name,
 * and moves each box back to its stored position.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{   
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
       
    }
    public void PlayMode()
  {
      Application.LoadLevel(1);
  }
  public void MenuMode()
  {
      Application.LoadLevel(0);
  }
  public void Exit()
  {
      Application.Quit();
  }
  public void StartAgain(){
      print("a");
      PrepareBirds.bird_index = 0;       
      // Setting -1 makes previous_index differ from bird_index 0, so PrepareBirds.Update spawns
      // the first bird again.
      PrepareBirds.previous_index = -1;
      GameObject bird = GameObject.Find("Bird_angry(Clone)");
      Destroy(bird);
      bird = GameObject.Find("Bird_Yellow(Clone)");
      Destroy(bird);
      bird = GameObject.Find("Bird_White(Clone)");
      Destroy(bird);
      bird = GameObject.Find("Bird_Bomb(Clone)");
      Destroy(bird);
       bird = GameObject.Find("Bird_Bomb1(Clone)");
      Destroy(bird);
      bird = GameObject.Find("Explosion(Clone)");
      Destroy(bird);
      int index = 0;
      foreach (GameObject box in PrepareBirds.boxes_mut){
      PrepareBirds.boxes_mut[index].transform.position = PrepareBirds.box_position[index];
      index++;
      }
  }

}
