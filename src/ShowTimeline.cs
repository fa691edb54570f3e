using UnityEngine;

public class ShowTimeline : MonoBehaviour
{   [SerializeField]
    private UISlider timeSlider;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {   
        float timeLeft = Bird.timer;
        if(timeLeft <= 0.1f){
            timeSlider.value=0.0f;
        }else{ timeSlider.value= timeLeft/3.0f;}
    }
}
