/*
 * Controls one traffic car. It drives forward at one of three speeds and brakes when rays from
 * child 0 find something ahead. When shouldTurn is 1 and nothing lies within 15 units ahead, it
 * moves sideways toward ±pointToMoveTo, unless its side rays find an obstacle. SlowDown keeps
 * rescheduling itself to lower speed step by step, and Update copies the result into the Rigidbody
 * each frame. TrafficManager sets CarLane right after Instantiate, which is before Start, so
 * ResetLanes sees the spawn lane.
 */
using UnityEngine;

public class TrafficCarScript : MonoBehaviour 
{
	int rand;
	public float speed;
	public float pointToMoveTo;
	public int CarLane;
	RaycastHit hit;
	Ray forwardRay, leftForwardRay, leftRay, leftImmediateRay;
	Ray rightBehindRay, rightForwardRay, rightRay, rightImmediateRay, leftBehindRay;
	Transform rayPt, rayCentre;
	Rigidbody rb;
	/// <summary>
	/// Picked by index in Start; the braking tiers in FixedUpdate compare against these values in
	/// order, so they must stay ascending.
	/// </summary>
	float[] trafficSpeed = new float[3]{20, 25, 35};
	Vector3 velocityTraffic;
	public float slowSpeed = 1;
	public GameObject BrakeLights, IndicatorLights,playerCar;
	/// <summary>
	/// SlowDownEntered makes the child 1 animation play only once; isCrashed blocks any further
	/// lane change.
	/// </summary>
	bool SlowDownEntered, isCrashed;
	bool indicatorEntered;
	public bool isHornCalled;
	/// <summary>
	/// rightOrLeft 0 means move right (indicator child 0) and 1 means move left (child 1).
	/// </summary>
	public int shouldTurn,rightOrLeft;
	// Use this for initialization
	void Start () 
	{
		rightOrLeft = Random.Range (0, 2);
		ResetLanes ();
		rb = gameObject.GetComponent<Rigidbody> ();
		rayPt = gameObject.transform.GetChild (0);
		forwardRay = new Ray (rayPt.position, Vector3.forward);
		leftForwardRay = new Ray (rayPt.position, new Vector3(-1,0,1));
		rightForwardRay = new Ray (rayPt.position, new Vector3(1,0,1));
		rightImmediateRay = new Ray(rayPt.position, new Vector3(1,0,0));
		leftImmediateRay = new Ray (rayPt.position, new Vector3(-1,0,0));

		// Side rays are built from the spawn position at height 1; FixedUpdate moves them with the
		// car before each lane-change check.
		rightRay = new Ray(new Vector3(gameObject.transform.position.x, 1,gameObject.transform.position.z), new Vector3(1,0,0));
		leftRay = new Ray(new Vector3(gameObject.transform.position.x, 1,gameObject.transform.position.z), new Vector3(-1,0,0));
		rightBehindRay = new Ray(new Vector3(gameObject.transform.position.x, 1,gameObject.transform.position.z), new Vector3(1,0,-1));
		leftBehindRay = new Ray (new Vector3(gameObject.transform.position.x, 1,gameObject.transform.position.z), new Vector3(-1,0,-1));

		BrakeLights.SetActive (false);
		rand = Random.Range (0, 3);
		speed = trafficSpeed [rand];
		velocityTraffic = new Vector3 (0, 0, speed);
		playerCar = GameObject.FindGameObjectWithTag ("Player");
	}

	public void ResetLanes()
	{
		// Edge lanes force the direction: lane 0 goes right and lane 3 goes left. Lane 2 targets x
		// 5.5 and every other lane targets 2, so a lane-2 car moving right stops at x 5.5. Nothing
		// is set unless shouldTurn is already 1.
		if (CarLane == 0) {
			rightOrLeft = 0;
		}
		if (CarLane == 3) {
			rightOrLeft = 1;
		}
		if (shouldTurn == 1) {
			if (rightOrLeft == 0) {
				if (CarLane == 0) {
					pointToMoveTo = 2f;
				}
				if (CarLane == 1) {
					pointToMoveTo = 2f;
				}
				if (CarLane == 2) {
					pointToMoveTo = 5.5f;
				}
				if (CarLane == 3) {
					pointToMoveTo = 2f;
				}
			} else {
				if (CarLane == 0) {
					pointToMoveTo = 2f;
				}
				if (CarLane == 1) {
					pointToMoveTo = 2f;
				}
				if (CarLane == 2) {
					pointToMoveTo = 5.5f;
				}
				if (CarLane == 3) {
					pointToMoveTo = 2f;
				}
			}
		}
	}

	void Update()
	{
		// Overwrites the body's velocity each frame with velocityTraffic, which only SlowDown
		// changes after Start.
		rb.velocity = velocityTraffic;

		// Draws the ray directions for viewing in the editor; this has no effect on physics.
		Debug.DrawRay (rayPt.position, forwardRay.direction, Color.red);
		Debug.DrawRay (rayPt.position, rightForwardRay.direction, Color.green);
		Debug.DrawRay (rayPt.position, leftForwardRay.direction, Color.green);
		Debug.DrawRay (rayPt.position, rightImmediateRay.direction, Color.blue);
		Debug.DrawRay (rayPt.position, leftImmediateRay.direction, Color.blue);
		Debug.DrawRay (new Vector3(gameObject.transform.position.x, 1,gameObject.transform.position.z), leftRay.direction, Color.black);
		Debug.DrawRay (new Vector3(gameObject.transform.position.x, 1,gameObject.transform.position.z), rightRay.direction, Color.black);
		Debug.DrawRay (new Vector3(gameObject.transform.position.x, 1,gameObject.transform.position.z), leftBehindRay.direction, Color.yellow);
		Debug.DrawRay (new Vector3(gameObject.transform.position.x, 1,gameObject.transform.position.z), rightBehindRay.direction, Color.yellow);

		// Cars more than 20 units behind or 130 ahead of the player are removed, but they are kept
		// once the game is over.
		if (transform.position.z < CarAnimMovement.playerCar.transform.position.z - 20 && !GameManager.gameover) {
			Destroy (gameObject);
		}

		if (transform.position.z > CarAnimMovement.playerCar.transform.position.z + 130 && !GameManager.gameover) {
			Destroy (gameObject);
		}
	}

	void FixedUpdate()
	{
		// Something within 2 units triggers a full stop. Within 15 units the car brakes one tier:
		// from (25,35] to 25, from (20,25] to 20, and 20 or less to 5.
		if (Physics.Raycast (rayPt.position, Vector3.forward, out hit, 2)) {
			slowSpeed = 0f;
			SlowDown ();
		}
		if (Physics.Raycast (rayPt.position, Vector3.forward, out hit, 15)) {
			if (speed <= trafficSpeed [2] && speed > trafficSpeed [1]) {
				slowSpeed = trafficSpeed [1];
				SlowDown ();
			} else if (speed <= trafficSpeed [1] && speed > trafficSpeed [0]) {
				slowSpeed = trafficSpeed [0];
				SlowDown ();
			} else if (speed <= trafficSpeed [0]) {
				slowSpeed = 5f;
				SlowDown ();
			}
		} else if(shouldTurn == 1) 
		{
			// Rays are structs holding the spawn-time origin, so their origins are moved to the
			// car's current position before casting.
			rightRay.origin = leftRay.origin = rightBehindRay.origin = leftBehindRay.origin = new Vector3(gameObject.transform.position.x, 1,gameObject.transform.position.z);
			rightForwardRay.origin = leftForwardRay.origin = rightImmediateRay.origin = leftImmediateRay.origin = rayPt.position;
			if (rightOrLeft == 0) {
				// Any side ray hitting within 2 units cancels the lane change for good and zeroes
				// sideways velocity.
				if (Physics.Raycast (rightRay, out hit, 2) || Physics.Raycast (rightBehindRay, out hit, 2) || Physics.Raycast (rightForwardRay, out hit, 2) || Physics.Raycast (rightImmediateRay, out hit, 2)) {
					shouldTurn = 0;
					rb.velocity = new Vector3 (0, 0, rb.velocity.z);
				} else {
					MoveRight ();
				}
			} else {
				if (Physics.Raycast (leftRay, 2) || Physics.Raycast (leftBehindRay, 2) || Physics.Raycast (leftForwardRay, 2) || Physics.Raycast (leftImmediateRay, 2)) {
					shouldTurn = 0;
					rb.velocity = new Vector3 (0, 0, rb.velocity.z);
				} else {
					MoveLeft ();
				}
			}
		}
	}

	void MoveRight()
	{
		// Slides sideways at 2 units per second until x reaches the target. It then stops,
		// switches off the indicator and clears shouldTurn, which also ends the blinking.
		if (transform.position.x < pointToMoveTo && !isCrashed && shouldTurn != 0) {
			rb.velocity = new Vector3 (2, 0, rb.velocity.z);
			if (!indicatorEntered) {
				indicatorEntered = true;
				IndicatorLights.transform.GetChild (0).gameObject.SetActive(true);
				Invoke ("IndicatorBlink", 0.5f);
			}
		} else {
			rb.velocity = new Vector3 (0, 0, rb.velocity.z);
			IndicatorLights.transform.GetChild (0).gameObject.SetActive(false);
			shouldTurn = 0;
		}
	}

	void MoveLeft()
	{
		if (transform.position.x > -pointToMoveTo && !isCrashed && shouldTurn != 0) {
			rb.velocity = new Vector3 (-2, 0, rb.velocity.z);
			if (!indicatorEntered) {
				indicatorEntered = true;
				IndicatorLights.transform.GetChild (1).gameObject.SetActive(true);
				Invoke ("IndicatorBlink", 0.5f);
			}
		} else {
			rb.velocity = new Vector3 (0, 0, rb.velocity.z);
			IndicatorLights.transform.GetChild (1).gameObject.SetActive(false);
			shouldTurn = 0;
		}
	}

	void IndicatorBlink()
	{
		// Toggles the active side's light every 0.2 s and stops rescheduling once shouldTurn is
		// cleared.
		if (shouldTurn != 0) {
			if (rightOrLeft == 0) {
				IndicatorLights.transform.GetChild (0).gameObject.SetActive (!IndicatorLights.transform.GetChild (0).gameObject.activeSelf);
				Invoke ("IndicatorBlink", 0.2f);
			} else {
				IndicatorLights.transform.GetChild (1).gameObject.SetActive (!IndicatorLights.transform.GetChild (1).gameObject.activeSelf);
				Invoke ("IndicatorBlink", 0.2f);
			}
		}
	}

	public void SlowDown ()
	{
		// && binds tighter than ||, so the animation starts on the first call that is a full stop
		// or follows a crash.
		if (!SlowDownEntered && slowSpeed == 0 || !SlowDownEntered && isCrashed) {
			SlowDownEntered = true;
			gameObject.transform.GetChild (1).GetComponent<Animation> ().Play ();
		}
		// Braking steps run every 0.08 s: 0.1 per step toward 0, otherwise 0.05, until speed
		// reaches slowSpeed. Going from 25 to 20 takes about 100 steps, roughly 8 s, and can end
		// one step below the target.
		if (speed > slowSpeed) {
			BrakeLights.SetActive (true);
			if (slowSpeed == 0) {
				speed -= 0.1f;
			} else {
				speed -= 0.05f;
			}
			velocityTraffic = new Vector3 (rb.velocity.x, rb.velocity.y, speed);
			Invoke ("SlowDown", 0.08f);
		}
	}

	void OnCollisionEnter(Collision other)
	{
		// Traffic hitting traffic more than 80 units from the player removes both cars; nearer,
		// the car is marked crashed and brakes to a stop. Hitting the player brakes to a stop
		// without marking a crash.
		if(other.gameObject.tag == "Traffic" && Vector3.Distance(transform.position, playerCar.transform.position) > 80)
		{
			Destroy (other.gameObject);
			Destroy (gameObject);
		} else if(other.gameObject.tag == "Traffic")
		{
			isCrashed = true;
			slowSpeed = 0f;
			SlowDown ();
		}
		if (other.gameObject.tag == "Player") {
			slowSpeed = 0f;
			SlowDown ();
		}
	}
}
