// A plain stand-in for NGUI's slider: a component with a value from 0 to 1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public float value;
}
