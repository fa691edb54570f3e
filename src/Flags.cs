using UnityEngine;

public class Flags : MonoBehaviour
{   
    public static int paused;
    public static int dialog_showed;
    // Start is called before the first frame update
    void Start()
    {   
        paused = 0;
        dialog_showed = 0;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
