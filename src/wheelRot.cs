/*
 * Spins this wheel about its x axis each frame by the player car's forward velocity, in degrees.
 */
using UnityEngine;

public class wheelRot : MonoBehaviour {

	GameObject playerCar;
	Rigidbody rigidCar;
	void Start () 
	{
		playerCar = GameObject.FindGameObjectWithTag("Player");
		rigidCar = playerCar.GetComponent<Rigidbody> ();
	}

	void Update () 
	{
		gameObject.transform.Rotate (rigidCar.velocity.z, 0, 0);
	}
}
