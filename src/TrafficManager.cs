/*
 * Spawns a random traffic prefab at a random spawn point, never repeating the previous point, and
 * reschedules itself with an interval chosen by CarAnimMovement.currentTop.
 */
using UnityEngine;

public class TrafficManager : MonoBehaviour 
{
	public Transform[] spawnPts;
	public GameObject[] trafficCars;
	int lastSpawnPt;
	float[] invokeFrequency = new float[]{3f,2f,1.5f,1.5f,1f,1f};
	// Use this for initialization
	void Start () 
	{
		Invoke ("SpawnTraffic", 1f);
	}
	
	void SpawnTraffic()
	{
		if (CarAnimMovement.shouldSpawn && !GameManager.gameover) {
			int randPt = Random.Range (0, spawnPts.Length);
			// lastSpawnPt starts at 0, so the first car never uses point 0, and a single spawn
			// point would loop forever.
			while (randPt == lastSpawnPt) {
				randPt = Random.Range (0, spawnPts.Length);
			}
			GameObject car = Instantiate (trafficCars [Random.Range (0, trafficCars.Length)], spawnPts [randPt].position, Quaternion.identity) as GameObject;
			car.GetComponent<TrafficCarScript> ().CarLane = randPt;
			lastSpawnPt = randPt;
		}
		Invoke ("SpawnTraffic", invokeFrequency[CarAnimMovement.currentTop]);
	}

	void Update()
	{
	}
}
