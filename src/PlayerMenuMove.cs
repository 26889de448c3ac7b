using UnityEngine;

public class PlayerMenuMove : MonoBehaviour 
{
	Rigidbody rigidCar;
	// Use this for initialization
	void Start () 
	{
		rigidCar = gameObject.GetComponent<Rigidbody> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Velocity is set every frame, so the menu car drives forward at a constant 1 unit per
		// second whatever hits it.
		rigidCar.velocity = new Vector3(0, 0, 1);
	}
}
