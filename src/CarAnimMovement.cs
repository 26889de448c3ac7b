/*
 * Drives the player car in an endless-traffic runner: each frame Update reads keys, on-screen
 * button flags or the accelerometer, pushes the Rigidbody forward up to a cap set by car and gear,
 * changes gear through delayed Invoke calls, and moves the car sideways between fixed bounds while
 * tilting the body. Trigger contacts with traffic count as near misses, which fill the NOS meter
 * and build a combo that unlocks a timed smash mode at five. A collision with traffic ends the run
 * and hands the camera to its own Rigidbody. Gear state lives in the static currentTop, and the
 * isInvoked flag keeps only one gear change pending at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarAnimMovement: MonoBehaviour
{
	float speed = 0.001F;
	float topSpeed = 15f;

	/// <summary>
	/// Speed caps per gear: the row is GarageManager.selectedCar and the column is currentTop.
	/// Example: car 1 in gear 2 is capped at 45 normally and at 55 with NOS, from topSpeedNOSArrs.
	/// Every row starts at 15, the speed at which the car is held in gear 0 when coasting.
	/// </summary>
	int[,] topSpeedArrs = new int[3, 6] { { 15, 25, 35, 50, 55, 60 }, { 15, 30, 45, 60, 70, 80 }, { 15, 35, 50, 65, 75, 90 } };
	int[,] topSpeedNOSArrs = new int[3, 6] { { 15, 35, 45, 60, 65, 80 }, { 15, 40, 55, 70, 75, 90 }, { 15, 45, 60, 65, 80, 100 } };

	float SmoothFactor = 1f;
	float rightLeftSpeed = 0.1f;

	public Animator CarAnimator;


    public GameObject cam;

    Rigidbody rigidCar;
	/// <summary>
	/// Total near misses this run; closeXP is the current combo count, reset when the combo lapses
	/// or smash mode starts.
	/// </summary>
	public static int closeCalls;
	public GameObject BrakeLights;
	/// <summary>
	/// Seconds spent above speed 50 this run, counted by IncrementTopSpeedTime.
	/// </summary>
	public static int topSpeedTime;
	private float tVel;
	private float NOS;
	/// <summary>
	/// Set when a gear change has been scheduled with Invoke and cleared by IncreaseTopSpeed or
	/// DecreaseTopSpeed, so at most one is pending.
	/// </summary>
	private bool isInvoked;
	/// <summary>
	/// On-screen button state, set by the Btn callbacks and polled each frame alongside the keys;
	/// hornCalled and NOSCalled mark that the sound for the current press has already started.
	/// </summary>
	private bool racePressed, rightPressed, leftPressed, brakePressed, hornPressed, hornCalled, NOSPressed, NOSCalled, topSpeedEntered;
	/// <summary>
	/// Blend factors for Mathf.Lerp: engine pitch, and headlight range while the horn is on or off.
	/// </summary>
	private float tPitchParam;
	private float tHornOnParam;
	private float tHornOffParam;
	/// <summary>
	/// Forward force per gear, indexed by currentTop; the NOS table replaces it while boosting.
	/// </summary>
	int[] forceEngine = new int[] { 6, 10, 6, 4, 2, 2 };
	int[] forceNOSEngine = new int[] {10, 20, 12, 10, 8, 8 };
	/// <summary>
	/// Engine pitch targets; there are seven entries because accelerating aims at
	/// gearPitches[currentTop + 1], which is index 6 in the top gear.
	/// </summary>
	float[] gearPitches = new float[] { 1, 1.4f, 1.8f, 2, 2.2f, 2.5f, 3f };
	float pitchSpeed = 0.1f;
	float pitchNOSSpeed = 0.2f;
	int forceEngineReverse = 10;
	public static int closeXP;
	/// <summary>
	/// Set on every gear-up and cleared when coasting in gear 0.
	/// </summary>
	public static bool shouldSpawn;
	public static bool isBrakeSound = false;
	public static bool showBrakeSprite = false;
	int topSpeedCurrentTime;
	/// <summary>
	/// Countdown for the near-miss combo; each miss resets it to 1.5, and DecrementCloseComboTime
	/// ends the combo when it reaches exactly 0.
	/// </summary>
	float closeComboTime = 1.5f;
	public GameObject brakeSprite;
	public GameObject RoadObj;
	public GameObject carBody;
	public GameObject NOSLights;
	public GameObject nosBtn;
	public static bool smashMode;
	public static GameObject playerCar;
	public GameObject TopSpeedPanel;
	public GameObject NOSPanel;
	public Light headLightL;
	public Light headLightR;

	Ray forwardRay1;
	Ray forwardRay2;
	RaycastHit hit;
	/// <summary>
	/// Copy of the Rigidbody velocity taken at the start of each Update.
	/// </summary>
	public static Vector3 carVel;

	int clipToPlay;
	int sound = 1;

	public Text nearMissTxt;
    public Text topSpeedTimeTxt;
    public AudioSource engineSound; // Ref to the audio source
    public AudioSource brakeSound; // Ref to the audio source
    public AudioSource hornSound; // Ref to the audio source
    public AudioSource NOSSound; // Ref to the audio source
    public AudioClip[] crashClips;
    public Transform[] wheelPos;
    public TrailRenderer[] tireRenderer;
    public Slider NOSSlider;

    public GameObject soundBtn;

    GameObject NOSEffect;
    GameObject carSmasher;

	GameObject closeComboBar;
	GameObject FXCOMBO;
	Text closeCombosTxt;

    void Awake(){
		// Looks up scene objects by exact name and hides them until a combo, boost or smash mode
		// shows them.
		closeCombosTxt = GameObject.Find("CloseXPTxt").GetComponent<Text>();
        carSmasher = GameObject.Find("CarSmasher");
        carSmasher.SetActive(false);
        closeComboBar = GameObject.Find("CloseComboBar");
        closeComboBar.SetActive(false);
        FXCOMBO = GameObject.Find("FXCOMBO");
        FXCOMBO.SetActive(false);

        NOSEffect = GameObject.Find("TurboEffect");
        NOSEffect.SetActive(false);
        // The sound preference defaults to 1 (on) when it was never saved; 0 disables every car
        // audio source.
        sound = PlayerPrefs.GetInt(MenuManager.soundKEY,1);
		if (sound == 0) {
			engineSound.gameObject.GetComponent<AudioSource>().enabled = false;
			brakeSound.gameObject.GetComponent<AudioSource>().enabled = false;
			hornSound.gameObject.GetComponent<AudioSource>().enabled = false;
			NOSSound.gameObject.GetComponent<AudioSource>().enabled = false;
			carSmasher.GetComponent<AudioSource>().enabled = false;
		} else {
			engineSound.gameObject.GetComponent<AudioSource>().enabled = true;
			brakeSound.gameObject.GetComponent<AudioSource>().enabled = true;
			hornSound.gameObject.GetComponent<AudioSource>().enabled = true;
			NOSSound.gameObject.GetComponent<AudioSource>().enabled = true;
			carSmasher.GetComponent<AudioSource>().enabled =true;
		}
		RESET();
        cam = GameObject.Find("ParentMainCamera");
        forwardRay1 = new Ray(headLightL.transform.position, Vector3.forward);
        forwardRay2 = new Ray(headLightR.transform.position, Vector3.forward);
        playerCar = this.gameObject;
        rigidCar = this.gameObject.GetComponent<Rigidbody>();
        // From here on, engineSound is the AudioSource on this object, replacing the reference
        // used above.
        engineSound = this.gameObject.GetComponent<AudioSource>();
		// The crash clip is picked once per Awake; Random.Range with int arguments excludes the
		// upper bound, so any index of crashClips can come out.
		clipToPlay = Random.Range(0, crashClips.Length);
    }
    void RESET()
    {
		GameManager.gameover = false;
		currentTop = 0;
		topSpeedTime = 0;
		closeCalls = 0;
        closeXP = 0;
        shouldSpawn = false;
		smashMode = false;
    }
    /// <summary>
    /// Current gear index, 0 to 5, shared statically; it selects the column of the speed tables and
    /// the entry of the force arrays.
    /// </summary>
    public static int currentTop = 0;

    void IncreaseTopSpeed()
    {
		shouldSpawn = true; //This is for spawn with respect to current speed
		if (currentTop + 1 < topSpeedArrs.GetLength(1))
        {
			tPitchParam = 0;
            currentTop++;
			this.gameObject.GetComponent<Animator>().SetBool("GearUp", true);
			this.Invoke("GearUpFalse", 0.1f);
		}
        isInvoked = false;
    }
	void GearUpFalse()
	{
		this.gameObject.GetComponent<Animator>().SetBool("GearUp", false);
	}
    void DecreaseTopSpeed()
    {
        if (currentTop - 1 >= 0)
        {
            currentTop--;
        }
        isInvoked = false;
    }

    void Update(){
		// Brake lights are switched off every frame and back on only in the braking branch, so
		// they show only while braking.
		BrakeLights.SetActive(false);
		carVel = rigidCar.velocity;

		// The sideways step per frame grows with forward speed: at 15 it is (15+30)/45/10 = 0.1,
		// and at 60 it is 0.2.
		rightLeftSpeed = (carVel.z + 30)/45f;
		rightLeftSpeed = rightLeftSpeed / 10f ;
		// Divisor for accelerometer steering: 1.5 at speed 15 and 0.75 at speed 60, so the same
		// tilt moves the car farther at high speed.
		SmoothFactor = 0.5f+15/carVel.z;

        topSpeedTimeTxt.text = topSpeedTime + "s";
		closeCombosTxt.text = "X"+closeXP;

		// Starts a once-per-second chain of IncrementTopSpeedTime the first time speed passes 50;
		// topSpeedEntered prevents a second chain until that one ends.
		if (carVel.z > 50f && !topSpeedEntered)
		{
			topSpeedEntered = true;
			this.Invoke("IncrementTopSpeedTime", 1f);
		}

		if (!GameManager.gameover) {
			
			if (smashMode) {
				// In smash mode, forward velocity is forced to 120 every frame, overriding the
				// gear caps below.
				rigidCar.velocity = new Vector3 (0, 0, 120f);
			}

			if (hornPressed || Input.GetKey (KeyCode.H)) {
				if (!GameManager.gameover && !hornCalled) {
					hornCalled = true;
					hornSound.Play ();
				}
				// Casts 25 units ahead from each headlight; the second cast runs only if the first
				// missed, and hit holds whichever one succeeded. A traffic car not already flagged
				// isHornCalled is told to turn and reset its lanes.
				if (Physics.Raycast (headLightL.transform.position, Vector3.forward, out hit, 25f) ||
					Physics.Raycast (headLightR.transform.position, Vector3.forward, out hit, 25f)) {
					if (hit.transform.gameObject.tag == "Traffic" &&
					   !hit.transform.gameObject.GetComponent<TrafficCarScript> ().isHornCalled) {
						hit.transform.gameObject.GetComponent<TrafficCarScript> ().shouldTurn = 1;
						hit.transform.gameObject.GetComponent<TrafficCarScript> ().ResetLanes ();
					}
				}

				tHornOffParam = 0;
				// tHornOnParam rises 2.5 per second, so it passes 1 after about 0.4 s; at t = 1
				// the lerp lands on range 18, and the ramp then stops.
				if (tHornOnParam <= 1f) {
					tHornOnParam += Time.deltaTime * 2.5f;

					headLightL.range = Mathf.Lerp (headLightL.range, 18f, tHornOnParam);
					headLightR.range = Mathf.Lerp (headLightR.range, 18f, tHornOnParam);
				}
			} else {
				hornPressed = false;
				hornCalled = false;
				hornSound.Stop ();
				tHornOnParam = 0;

				// The same ramp brings the range back to 0 once the horn is released.
				if (tHornOffParam <= 1f) {
					tHornOffParam += Time.deltaTime * 2.5f;

					headLightL.range = Mathf.Lerp (headLightL.range, 0f, tHornOffParam);
					headLightR.range = Mathf.Lerp (headLightR.range, 0f, tHornOffParam);
				}
			}

			if (NOSPressed || Input.GetKey (KeyCode.Space)) {
				
				// NOS drains 0.1 per frame while held, so the drain follows the frame rate; at 60
				// fps, ten units last about 1.7 s.
				if (NOS > 0) {
					NOSEffect.SetActive (true);
					NOSLights.SetActive (true);
					NOS -= 0.1f;
					NOSSlider.value = NOS;
					// Running empty hides the NOS button and panel; they reappear on the next near
					// miss.
					if (NOS <= 0) {
						NOSSound.Stop ();
						NOSPanel.SetActive (false);
						NOSLights.SetActive (false);
						nosBtn.SetActive (false);
					} else if (!GameManager.gameover && !NOSCalled) {
						NOSCalled = true;
						NOSPitch ();
						NOSSound.Play ();
					}
				} else {
					NOSEffect.SetActive (false);
					NOSSound.Stop ();
					NOSLights.SetActive (false);
					NOSPressed = false;
					NOSCalled = false;
				}
			} else {
				NOSEffect.SetActive (false);
				NOSSound.Stop ();
				NOSLights.SetActive (false);
				NOSPressed = false;
				NOSCalled = false;
			}
			if (Input.GetKey (KeyCode.UpArrow) || racePressed) {
				// Boost handling depends on NOSCalled rather than on the key, so boosted force
				// applies only after the NOS sound has started.
				if (NOSCalled) {
					// If the brake sound had taken over, this switches back to the engine sound.
					if (isBrakeSound) {
						isBrakeSound = false;
						engineSound.Play ();
						brakeSound.Stop ();
					}
					// tPitchParam climbs at pitchNOSSpeed, twice the normal rate, blending the
					// engine pitch toward the next gear's entry.
					if (tPitchParam <= 1) {
						tPitchParam += Time.deltaTime * pitchNOSSpeed;
						engineSound.pitch = Mathf.Lerp (engineSound.pitch, gearPitches [currentTop + 1], tPitchParam);
					}
					this.gameObject.GetComponent<Animator> ().SetBool ("RacePressed", true);
					this.gameObject.GetComponent<Animator> ().SetBool ("BrakePressed", false);
					// Below the NOS cap for this car and gear, the car is pushed with the NOS
					// force (car 1 in gear 2 gets force 12 until speed 55). At the cap, one
					// gear-up is scheduled after 0.4 s.
					if (rigidCar.velocity.z < topSpeedNOSArrs[GarageManager.selectedCar,currentTop]) {
						rigidCar.AddForce (0, 0, forceNOSEngine[currentTop]);
					} else if (!isInvoked) {
						isInvoked = true;
						Invoke ("IncreaseTopSpeed", 0.4f);
					}
				} else {
					if(isBrakeSound){
						isBrakeSound = false;
						engineSound.Play();
						brakeSound.Stop();
					}
					NOSSound.pitch = 1;
					if (tPitchParam <= 1) {
						tPitchParam += Time.deltaTime * pitchSpeed;
						engineSound.pitch = Mathf.Lerp(engineSound.pitch, gearPitches[currentTop + 1], tPitchParam);
					}
					this.gameObject.GetComponent<Animator>().SetBool("RacePressed", true);
					this.gameObject.GetComponent<Animator>().SetBool("BrakePressed", false);
					// Leaving a boost can leave the car above the normal cap; a force of -20 pulls
					// it back down.
					if (rigidCar.velocity.z > topSpeedArrs[GarageManager.selectedCar, currentTop])
					{
						rigidCar.AddForce(0, 0, -20);
					}
					// Normal acceleration, for example force 6 in gear 2 until the normal cap (45
					// for car 1), then one gear-up after 1 s.
					if (rigidCar.velocity.z < topSpeedArrs[GarageManager.selectedCar,currentTop]) {
						rigidCar.AddForce (0, 0,forceEngine[currentTop]);
					}else if (!isInvoked) {
						isInvoked = true;
						Invoke ("IncreaseTopSpeed", 1f);
					} 
				}

			} else if (Input.GetKey (KeyCode.DownArrow) || brakePressed) {

				NOSSound.pitch = 1;
				NOSSound.Stop ();
				showBrakeSprite = true;
				// Skid trails and the swap from engine sound to brake sound happen once per
				// braking, and only above speed 20; isBrakeSound marks that the swap is active.
				if (rigidCar.velocity.z > 20 && !isBrakeSound) {
					tireRenderer [0].enabled = true;
					tireRenderer [1].enabled = true;
					isBrakeSound = true;
					engineSound.Stop ();
					brakeSound.Play ();
				}
				BrakeLights.SetActive (true);
				// The pitch blends toward the idle entry only in a gear above 0.
				if (tPitchParam >= 0) {
					tPitchParam -= Time.deltaTime * pitchSpeed;
					if (currentTop - 1 >= 0)
						engineSound.pitch = Mathf.Lerp (engineSound.pitch, gearPitches [0], tPitchParam);
				}
				this.gameObject.GetComponent<Animator> ().SetBool ("RacePressed", false);
				this.gameObject.GetComponent<Animator> ().SetBool ("BrakePressed", true);
				// The braking force of -55 applies only above 15, the floor speed.
				if (rigidCar.velocity.z > 15) {
					rigidCar.AddForce (0, 0, -55);
				}
			} else if(Input.GetKeyUp(KeyCode.DownArrow)){
				tireRenderer [0].enabled = false;
				tireRenderer [1].enabled = false;
				showBrakeSprite = false;
				engineSound.Play ();
			}else {
				NOSSound.pitch = 1;
				NOSSound.Stop ();
				brakeSound.Stop ();
				if (tPitchParam > 0) {
					tPitchParam -= Time.deltaTime * pitchSpeed;
					engineSound.pitch = Mathf.Lerp (engineSound.pitch, gearPitches [currentTop], tPitchParam);
				}
				this.gameObject.GetComponent<Animator> ().SetBool ("RacePressed", false);
				this.gameObject.GetComponent<Animator> ().SetBool ("BrakePressed", false);

				// Above gear 0, the car slows with force -10 until it is at or below the previous
				// gear's cap, then one gear-down is scheduled after 1 s. Example: car 0 in gear 3
				// slows to 35, then drops to gear 2.
				if (currentTop > 0) {
					Debug.Log ("Else Code Current Top > 0");
					if (rigidCar.velocity.z > topSpeedArrs [GarageManager.selectedCar, currentTop - 1]) {
						rigidCar.AddForce (0, 0, -forceEngineReverse);
					} else if (!isInvoked) {
						isInvoked = true;
						Invoke ("DecreaseTopSpeed", 1f);
					}
				} else {
					// In gear 0 the car is held at exactly 15 forward, and shouldSpawn is cleared.
					shouldSpawn = false;
					rigidCar.velocity = new Vector3 (0, 0, 15f);

					if (tPitchParam > 0) {
						tPitchParam -= Time.deltaTime * pitchSpeed;
						if (currentTop > 0)
							engineSound.pitch = Mathf.Lerp (engineSound.pitch, gearPitches [currentTop - 1], tPitchParam);
					}
				}
			}

			if (!GameManager.accelerometer) {
				// Keyboard or button steering moves the car by rightLeftSpeed per frame, within x
				// of ±5.5.
				if (Input.GetKey (KeyCode.RightArrow) || rightPressed) {
					if (this.transform.position.x < 5.5f) {
						this.transform.Translate (rightLeftSpeed, 0, 0);
						// rotation.z and rotation.y are quaternion components, not angles: 0.05 is
						// about 5.7° of roll and 0.025 about 2.9° of yaw. The body tilts 0.5° per
						// frame into the turn up to those limits; at the edge or on release it
						// tilts back until the component returns to 0.
						if (carBody.transform.rotation.z <= 0.05) {
							carBody.transform.Rotate (0, carBody.transform.rotation.y, 0.5f);
						}
						if (carBody.transform.rotation.y <= 0.025) {
							carBody.transform.Rotate (0, 0.5f, carBody.transform.rotation.z);
						}

					} else {
						if (carBody.transform.rotation.z > 0) {
							carBody.transform.Rotate (0, carBody.transform.rotation.y, -0.5f);
						}
						if (carBody.transform.rotation.y > 0) {
							carBody.transform.Rotate (0, -0.5f, carBody.transform.rotation.z);
						}
					}
				} else {
					if (carBody.transform.rotation.z > 0) {
						carBody.transform.Rotate (0, carBody.transform.rotation.y, -0.5f);
					}
					if (carBody.transform.rotation.y > 0) {
						carBody.transform.Rotate (0, -0.5f, carBody.transform.rotation.z);
					}
				}
				// Mirror of the right-hand branch with the signs reversed.
				if (Input.GetKey (KeyCode.LeftArrow) || leftPressed) {
					if (this.transform.position.x > -5.5f) {
						this.transform.Translate (-rightLeftSpeed, 0, 0);

						if (carBody.transform.rotation.z >= -0.05) {
							carBody.transform.Rotate (0, carBody.transform.rotation.y, -0.5f);
						}
						if (carBody.transform.rotation.y >= -0.025) {
							carBody.transform.Rotate (0, -0.5f, carBody.transform.rotation.z);
						}
					} else {
						if (carBody.transform.rotation.z < 0) {
							carBody.transform.Rotate (0, carBody.transform.rotation.y, 0.5f);
						}
						if (carBody.transform.rotation.y < 0) {
							carBody.transform.Rotate (0, 0.5f, carBody.transform.rotation.z);
						}
					}
				} else {
					if (carBody.transform.rotation.z < 0) {
						carBody.transform.Rotate (0, carBody.transform.rotation.y, 0.5f);
					}
					if (carBody.transform.rotation.y < 0) {
						carBody.transform.Rotate (0, 0.5f, carBody.transform.rotation.z);
					}
				}
			}
			// Accelerometer steering: a tilt beyond ±0.05 moves the car by acceleration.x /
			// SmoothFactor per frame within x of ±6, with the same body tilt as keyboard steering.
			if (GameManager.accelerometer) {
				if (Input.acceleration.x > 0.05f || rightPressed) {
					if (this.transform.position.x < 6f) {
						transform.Translate (Input.acceleration.x / SmoothFactor, 0, 0);
						if (carBody.transform.rotation.z <= 0.05f) {
							carBody.transform.Rotate (0, carBody.transform.rotation.y, 0.5f);
						}
						if (carBody.transform.rotation.y <= 0.025) {
							carBody.transform.Rotate (0, 0.5f, carBody.transform.rotation.z);
						}

					} else {
						if (carBody.transform.rotation.z > 0) {
							carBody.transform.Rotate (0, carBody.transform.rotation.y, -0.5f);
						}
						if (carBody.transform.rotation.y > 0) {
							carBody.transform.Rotate (0, -0.5f, carBody.transform.rotation.z);
						}
					}
				} else {
					if (carBody.transform.rotation.z > 0) {
						carBody.transform.Rotate (0, carBody.transform.rotation.y, -0.5f);
					}
					if (carBody.transform.rotation.y > 0) {
						carBody.transform.Rotate (0, -0.5f, carBody.transform.rotation.z);
					}
				}
				if (Input.acceleration.x < -0.05f || leftPressed) {
					if (this.transform.position.x > -6f) {
						transform.Translate (Input.acceleration.x / SmoothFactor, 0, 0);
						if (carBody.transform.rotation.z >= -0.05f)
							carBody.transform.Rotate (0, carBody.transform.rotation.y, -0.5f);
						if (carBody.transform.rotation.y >= -0.025) {
							carBody.transform.Rotate (0, -0.5f, carBody.transform.rotation.z);
						}
					} else {
						if (carBody.transform.rotation.z < 0) {
							carBody.transform.Rotate (0, carBody.transform.rotation.y, 0.5f);
						}
						if (carBody.transform.rotation.y < 0) {
							carBody.transform.Rotate (0, 0.5f, carBody.transform.rotation.z);
						}
					}
				} else {
					if (carBody.transform.rotation.z < 0) {
						carBody.transform.Rotate (0, carBody.transform.rotation.y, 0.5f);
					}
					if (carBody.transform.rotation.y < 0) {
						carBody.transform.Rotate (0, 0.5f, carBody.transform.rotation.z);
					}
				}
			}
		} else if (GameManager.gameover) {
			// After a crash only these three sources are stopped, since the engine source is
			// playing the crash clip.
			NOSSound.Stop ();
			brakeSound.Stop ();
			hornSound.Stop ();
		}
	}

	void IncrementTopSpeedTime()
	{
		if (carVel.z > 50f) {
			TopSpeedPanel.SetActive (true);
			topSpeedCurrentTime++;
			topSpeedTime++;
			this.Invoke ("IncrementTopSpeedTime", 1f);
		} else {
            TopSpeedPanel.SetActive(false);
            topSpeedCurrentTime = 0;
			topSpeedEntered = false;
		}
	}

	void NOSPitch()
	{
		if (NOSPressed || Input.GetKey (KeyCode.Space)) {
			if (NOS > 0) {
				if (NOSSound.pitch <= 7) {
					NOSSound.pitch += 0.01f;
					this.Invoke ("NOSPitch", 0.1f);
				} else {
					NOSSound.pitch = 1;
				}
			}
		}
	}
	void GearUp()
	{
		if (rigidCar.velocity.z == 20 && rigidCar.velocity.z < 35.5f) {
			this.gameObject.GetComponent<Animator>().SetBool("GearUp", true);
		} else {
			this.gameObject.GetComponent<Animator>().SetBool("GearUp", false);
		}
	}

	public void RaceBtnDown()
	{
		if(!GameManager.gameover)
			racePressed = true;
	}
	public void RaceBtnUp()
	{
		if (!GameManager.gameover)
			racePressed = false;
	}
	public void RightBtnDown()
	{
		if (!GameManager.gameover)
			rightPressed = true;
	}
	public void RightBtnUp()
	{
		if (!GameManager.gameover)
			rightPressed = false;
	}
	public void LeftBtnDown()
	{
		if (!GameManager.gameover)
			leftPressed = true;
	}
	public void LeftBtnUp()
	{
		if (!GameManager.gameover)
			leftPressed = false;
	}
	public void BrakeDown()
	{
		if (!GameManager.gameover)
			brakePressed = true;
	}
	public void BrakeUp()
	{
		if (!GameManager.gameover) {
			tireRenderer [0].enabled = false;
			tireRenderer [1].enabled = false;
			engineSound.Play ();
			brakePressed = false;
		}
	}
	public void HornBtnDown()
	{
		hornPressed = true;
	}
	public void HornBtnUp()
	{
		hornCalled = false;
		hornPressed = false;
		hornSound.Stop ();
	}
	public void NOSBtnDown()
	{
		NOSPressed = true;
	}
	public void NOSBtnUp()
	{
		hornCalled = false;
		NOSPressed = false;
		hornSound.Stop ();
	}
    void OnCollisionEnter(Collision other) {
		// A crash counts once per traffic car: the car is renamed and retagged "Tagged", so later
		// contacts with it fail this test.
		if (other.gameObject.tag == "Traffic" && other.gameObject.name != "Tagged") {
			
			GameManager.gameover = true;

			// The engine source is reused for a one-shot crash clip.
			engineSound.clip = crashClips [clipToPlay];
			engineSound.loop = false;
			engineSound.Play ();
			brakeSound.Stop ();
			
            gameObject.GetComponent<BoxCollider>().enabled = false;
            other.gameObject.GetComponent<TrafficCarScript>().slowSpeed = 0;
            other.gameObject.GetComponent<TrafficCarScript>().SlowDown();
            other.gameObject.name = "Tagged";
            other.gameObject.tag = "Tagged";
            // The camera stops following and instead drifts forward at 15 on its own gravity-free
            // Rigidbody, slowed by drag 1, while the player car gets drag 2 and is stopped.
            cam.GetComponent<camMove>().enabled = false;
            cam.AddComponent<Rigidbody>();
			cam.GetComponent<Rigidbody>().useGravity = false;
			cam.GetComponent<Rigidbody>().drag = 1;
			cam.GetComponent<Rigidbody>().velocity = new Vector3(0,0,15);
			gameObject.GetComponent<Rigidbody>().drag = 2;
			rigidCar.velocity = Vector3.zero;
			gameObject.GetComponent<BoxCollider>().enabled = true;
        }
    }
    void OnTriggerEnter(Collider other) {
		// A near miss is the trigger volume touching a traffic car. The lowercase name "tagged"
		// marks it so each car counts once; string comparison is case-sensitive, so this is a
		// separate marker from the crash marker "Tagged".
		if (other.gameObject.tag == "Traffic" && !GameManager.gameover && other.gameObject.name != "tagged") {
			// NOS grows by 10 per miss while under 100, so a value just below 100 can end up above
			// it (95 becomes 105).
			if (NOS < 100) {
				NOS += 10;
			}

			other.gameObject.name = "tagged";
			closeCalls++;

			closeXP++;
			// Each miss restarts the combo window.
			closeComboTime = 1.5f;
			// The first miss of a combo resets the combo sound pitch and starts the countdown
			// chain at once.
			if (closeXP == 1) {
				closeComboBar.GetComponent<AudioSource> ().pitch = 1;
                FXCOMBO.SetActive(true);
                this.Invoke("DecrementCloseComboTime", 0f);
            }
            else
            {

                // Five misses in a combo start smash mode for 10 s. The child and root box
                // colliders are disabled so traffic cannot end the run, and closeXP restarts at 0.
                if (closeXP == 5)
                {
					Debug.Log("Smasher Mode");
					smashMode = true;
					carBody.transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
                    gameObject.GetComponent<BoxCollider>().enabled = false;
                    closeXP = 0;
                    carSmasher.SetActive(true);
                    Invoke("DisableSmasherMode", 10);
                }
                // The combo sound pitch rises by 0.1 per miss while it is below 1.5.
                if (closeComboBar.GetComponent<AudioSource>().pitch < 1.5f)
                {
                    closeComboBar.GetComponent<AudioSource>().pitch += 0.1f;
                }
            }

            closeComboBar.SetActive(true);
			if(PlayerPrefs.GetInt(MenuManager.soundKEY, 1) == 1)
            closeComboBar.GetComponent<AudioSource>().Play();

			nosBtn.SetActive (true);
			NOSSlider.value = NOS;
			NOSPanel.SetActive (true);
            nearMissTxt.gameObject.SetActive(true);
            // The near-miss text shows for 0.5 s.
            Invoke("Disable", 0.5f);
        }
    }
    public void DisableSmasherMode()
    {
        smashMode = false;
        Invoke("EnableCollider", 1.5f);
        gameObject.GetComponent<BoxCollider>().enabled = true;
        closeXP = 0;
        carSmasher.SetActive(false);
    }
	void EnableCollider()
	{
		carBody.transform.GetChild (0).GetComponent<BoxCollider> ().enabled = true;
	}
    void DecrementCloseComboTime()
    {
        if (closeComboTime == 0)
        {
            FXCOMBO.SetActive(false);
            closeComboBar.SetActive(false);
            closeXP = 0;
			closeCombosTxt.text = "X" + closeXP;

			closeComboTime = 0;
        }
        else
        {
            closeComboTime -= 1.5f;
            Invoke("DecrementCloseComboTime", 1.5f);
        }
    }
	void Disable(){
        nearMissTxt.gameObject.SetActive(false);
    }

	void Brake(){
		// While speed is above 20 and showBrakeSprite is set, places a brake sprite at the first
		// two wheel positions and re-invokes itself with no delay.
		if (rigidCar.velocity.z > 20 && showBrakeSprite) {
			Instantiate (brakeSprite, wheelPos [0].position, brakeSprite.transform.rotation);
			Instantiate (brakeSprite, wheelPos [1].position, brakeSprite.transform.rotation);
			Invoke ("Brake", 0f);
		}
	}
	public void SoundToggle()
	{
		if (sound == 0) {
			sound = 1;
			engineSound.gameObject.GetComponent<AudioSource>().enabled = true;
			brakeSound.gameObject.GetComponent<AudioSource>().enabled = true;
			hornSound.gameObject.GetComponent<AudioSource>().enabled = true;
			NOSSound.gameObject.GetComponent<AudioSource>().enabled = true;
			carSmasher.GetComponent<AudioSource>().enabled = true;
			PlayerPrefs.SetInt(MenuManager.soundKEY, sound);
		} else {
			sound = 0;
			engineSound.gameObject.GetComponent<AudioSource>().enabled = false;
			brakeSound.gameObject.GetComponent<AudioSource>().enabled = false;
			hornSound.gameObject.GetComponent<AudioSource>().enabled = false;
			NOSSound.gameObject.GetComponent<AudioSource>().enabled = false;
			carSmasher.GetComponent<AudioSource>().enabled = false;
			PlayerPrefs.SetInt(MenuManager.soundKEY, sound);
		}
	}
}
