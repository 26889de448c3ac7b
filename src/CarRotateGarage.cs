using UnityEngine;

/// <summary>
/// Spins the garage display car around the vertical axis by a fixed amount each frame.
/// </summary>
public class CarRotateGarage : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
        // A step of 0.1 degrees per frame, so the spin speed depends on the frame rate.
        gameObject.transform.Rotate(0f, 0.1f, 0f);
	}
}
