/*
 * Keeps the camera level with the player car's z for its first 4 seconds, then trails zOffset
 * units behind; x and y never change.
 */
using UnityEngine;

public class camMove : MonoBehaviour {

	public Transform car;
	public int zOffset;
	public bool offsetNow;
	// Use this for initialization
	void Start () 
	{
		car = GameObject.FindGameObjectWithTag ("Player").transform;
		Invoke ("ChaseCarNow", 4f);
	}

	// Update is called once per frame
	void Update () 
	{
		if (!offsetNow) {
			transform.position = new Vector3(transform.position.x, transform.position.y, car.position.z);
		}else {
			transform.position = new Vector3(transform.position.x, transform.position.y, car.position.z - zOffset);
		}
	}

	void ChaseCarNow()
	{
		offsetNow = true;
	}
}
