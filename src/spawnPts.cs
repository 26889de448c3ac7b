using UnityEngine;

/// <summary>
/// Keeps the spawn points 120 units ahead of the player, inside the 130-unit range where traffic is
/// kept.
/// </summary>
public class spawnPts : MonoBehaviour {
	public GameObject playerCar;
	// Use this for initialization
	void Start () 
	{
		playerCar = GameObject.FindGameObjectWithTag ("Player");
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.position = new Vector3(transform.position.x, transform.position.y, playerCar.transform.position.z + 120);
	}
}
