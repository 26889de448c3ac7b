/*
 * Runs one race. Awake shows the car chosen in the garage, picks one of three terrain pairs at
 * random, resets the static run values and applies the saved sound, music and control settings.
 * Update shows the distance, rebuilds the score and moves the two terrain pieces ahead of the
 * player in turn. GAMEOVERFNC runs once after gameover is set; it adds the run's earnings to the
 * saved cash and saves a new high score. Static fields hold the run state where other scripts can
 * read it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	public static float dist;
	/// <summary>
	/// Set back to 100 in Awake, because a static keeps its value across scene loads.
	/// </summary>
	public static int RoadOffsetZ = 100;
	public static string HSKEY = "HS";
	public static bool gameover;
	public static bool accelerometer = false;
	/// <summary>
	/// Latch: gameover asks for the end of the run, and this flag makes Update call GAMEOVERFNC
	/// only once per run.
	/// </summary>
	public static bool gameOverCalled = false;
    
	Text DistanceTxt;

	public Material roadMat;

    //stats
    public static int timesPlayed = 0;

   	GameObject player;

	Rigidbody rbPlayer;

	public GameObject P1;

    public GameObject P2;
    
    public GameObject P3;

	public GameObject scorePanel;

	public static int money;

	public static int score;

	public static int HS;

	float playerTerrainDist;
	float playerPrevTerrainDist;
	/// <summary>
	/// Z at which the next terrain piece is placed; it starts at 0 and grows by 779.157 per swap.
	/// </summary>
	float ZOFFSET;
	public Text totalDistTxt;
	public Text distCashTxt;
	public Text totalCloseCallsTxt;
	public Text closeCallsCashTxt;
	public Text totalTopspeedTxt;
	public Text topspeedCashTxt;
	public Text totalCashTxt;
	public Text totalScoreTxt;


    /// <summary>
    /// Holds three pairs, (0,1), (2,3) and (4,5); Awake copies one pair into the two slots of
    /// Terrains.
    /// </summary>
    public GameObject[] allTerrains;
	public GameObject[] Terrains;
	GameObject CurrentTerrain;
	int terrainIndex = 0;

    /// <summary>
    /// 1 selects accelerometer steering and 0 manual, mirrored into the static accelerometer.
    /// </summary>
    int movement;

	public AudioSource musicSource;
	public AudioClip[] musics;

	public GameObject soundBtn;
	public GameObject musicBtn;

	public GameObject accelBtn;
	public GameObject manualBtn;

	public GameObject pauseBtn;

    public Sprite soundOn;
    public Sprite soundOff;

    GameObject canvas;

	int music = 1;
	int sound = 1;
	void Awake ()
	{
        if (GarageManager.selectedCar == 0)
        {
            P1.SetActive(true);
        }

        if (GarageManager.selectedCar == 1)
        {
            P2.SetActive(true);
        }

        if (GarageManager.selectedCar == 2)
        {
            P3.SetActive(true);
        }

        int rand = Random.Range(0, 3);
        if (rand == 0)
        {
            Terrains[0] = allTerrains[0];
            Terrains[1] = allTerrains[1];
        }
        if (rand == 1)
        {
            Terrains[0] = allTerrains[2];
            Terrains[1] = allTerrains[3];
        }
        if (rand == 2)
        {
            Terrains[0] = allTerrains[4];
            Terrains[1] = allTerrains[5];
        }
        // Only the parent of the first piece of the pair is activated.
        Terrains [0].transform.parent.gameObject.SetActive (true);
        // Time.timeScale is global and outlives a scene load, so a restart after PauseBtn would
        // otherwise stay frozen.
        Time.timeScale = 1;
        timesPlayed++;
        HS = PlayerPrefs.GetInt(HSKEY, 0);
		money = 0;
		score = 0;
		dist = 0;
		gameOverCalled = false;

		music = PlayerPrefs.GetInt(MenuManager.musicKEY, 1);
		sound = PlayerPrefs.GetInt(MenuManager.soundKEY, 1);
        movement = PlayerPrefs.GetInt(MenuManager.movementKEY, 1);

		int rand2 = Random.Range(0,musics.Length);
		musicSource.clip = musics[rand2];
		musicSource.Play ();
		if (music == 0)
		{
            musicBtn.GetComponent<Image>().sprite = soundOff;
            musicSource.gameObject.SetActive (false);
		}
		else
		{
            musicBtn.GetComponent<Image>().sprite = soundOn;
            musicSource.gameObject.SetActive (true);
		}

		if (sound == 0)
		{
            soundBtn.GetComponent<Image>().sprite = soundOff;
        }
        else
		{
            soundBtn.GetComponent<Image>().sprite = soundOn;
            
        }


        canvas = GameObject.FindGameObjectWithTag("Canvas");
		// Canvas child 0 goes with manual control and child 1 with accelerometer control;
		// ControlsBtn uses the same mapping.
		if (movement == 0)
		{
			accelBtn.SetActive(true);
			manualBtn.SetActive(false);
			canvas.transform.GetChild(0).gameObject.SetActive(true);
			canvas.transform.GetChild(1).gameObject.SetActive(false);
			accelerometer = false;
		}
		else
		{
			accelBtn.SetActive(false);
			manualBtn.SetActive(true);
			canvas.transform.GetChild(1).gameObject.SetActive(true);
			canvas.transform.GetChild(0).gameObject.SetActive(false);
			accelerometer = true;
		}

			
		DistanceTxt = GameObject.Find ("DistanceText").GetComponent<Text> ();
		RoadOffsetZ = 100;
		player = GameObject.FindGameObjectWithTag ("Player");
		rbPlayer = player.GetComponent<Rigidbody> ();
		gameover = false;
		CurrentTerrain = Terrains [terrainIndex];
	}

	void Update ()
	{
       if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("Garage");
        }

        if (!gameOverCalled)
		{
			if (gameover)
			{
				gameOverCalled = true;
				GAMEOVERFNC ();
			}
		}
        

		// Straight-line distance from the world origin, not distance along the road.
		dist = Vector3.Distance (player.transform.position, Vector3.zero);
	                         
		playerTerrainDist = Vector3.Distance (player.transform.position, CurrentTerrain.transform.position);


		if (!gameover)
		{
			// Example: dist 1534.2 shows 1.53 km, and dist 842.6 shows 843 m.
			if (dist >= 1000)
			{
				DistanceTxt.text = (dist /1000).ToString ("f2") + " km";
			}
			else
			{
				DistanceTxt.text = dist.ToString ("f0") + " m";
			}

			// (dist/1000)*1000 equals dist. So dist 1500 with 3 close calls and 20 of top-speed
			// time gives 1500 + 1500 + 2000 = 5000. The score is not recomputed after gameover, so
			// it stays fixed.
			score = Mathf.RoundToInt (( (dist/1000) *1000) + CarAnimMovement.closeCalls*500 +  CarAnimMovement.topSpeedTime*100);
		}
		// Distance is measured to the current piece's pivot. Once it passes 1250, the other piece
		// is moved ahead: the first swap puts piece 1 at z 779.157, the second puts piece 0 at
		// 1558.314, and so on. The tag marks which piece is current.
		if (playerTerrainDist > 1250)
		{
			terrainIndex++;
			if (terrainIndex >1)
			{
				terrainIndex =0;
			}
			ZOFFSET += 779.157f;
			CurrentTerrain = Terrains [terrainIndex];
			Terrains [terrainIndex].transform.position = new Vector3(-1178.2f, -30.5f, ZOFFSET);
			Terrains[terrainIndex].tag = "CurrentTerrain";
            if (terrainIndex >= 1)
            {
                Terrains[0].tag = "Untagged";
            }
            else
            {
                Terrains[1].tag = "Untagged";
            }
		}
	}

	void GAMEOVERFNC()
	{
		Debug.Log("here");

		pauseBtn.SetActive (false);
		musicSource.volume = 0.2f;
        
		GameObject.FindGameObjectWithTag ("Canvas").SetActive (false);
		totalDistTxt.text = "TOTAL DISTANCE : \t"+(dist/1000).ToString ("f2");
		// Cash is 500 per km, 50 per close call and 10 per unit of top-speed time. For example, 2
		// km, 4 close calls and 30 give 1000 + 200 + 300 = 1500.
		money = money + Mathf.RoundToInt((dist/1000) * 500);

		totalCloseCallsTxt.text = "CLOSE OVERTAKES : \t"+CarAnimMovement.closeCalls;
		money = money + (CarAnimMovement.closeCalls*50);
		
		totalTopspeedTxt.text = "TOTAL TOPSPEED : \t"+CarAnimMovement.topSpeedTime;
		money = money + (CarAnimMovement.topSpeedTime*10);

		PlayerPrefs.SetInt (GarageManager.playerCashKEY, PlayerPrefs.GetInt(GarageManager.playerCashKEY,0)+ money);

		// HS itself is not updated here; the next Awake reloads it from HSKEY.
		if (score > HS)
		{
			PlayerPrefs.SetInt(HSKEY, score);
		}

		scorePanel.SetActive (true);

		ShowInterstitial();
        
	}

	public void Restart ()
	{
		Application.LoadLevel (Application.loadedLevel);
	}

	public void GarageBtn ()
	{
		ShowInterstitial();
		Application.LoadLevel ("Garage");
	}
    public void MainMenuBtn ()
    {
        ShowInterstitial();
        Application.LoadLevel ("Main Menu");
    }

    public void PauseBtn ()
	{
		Time.timeScale = 0;
	}
	public void Resume ()
	{
		Time.timeScale = 1;

        ShowInterstitial();

        if (GarageManager.selectedCar == 0)
        {
            P1.SetActive(true);
        }

        if (GarageManager.selectedCar == 1)
        {
            P2.SetActive(true);
        }

        if (GarageManager.selectedCar == 2)
        {
            P3.SetActive(true);
        }
    }

   
    public void SoundToggle ()
	{

		// The icon is set from whatever soundKEY holds after CarAnimMovement.SoundToggle returns,
		// so it reflects the stored setting.
		player.GetComponent<CarAnimMovement>().SoundToggle();
		sound = PlayerPrefs.GetInt (MenuManager.soundKEY, 1);
        if (sound == 0)
        {
            soundBtn.GetComponent<Image>().sprite = soundOff;
        }
        else
        {
            soundBtn.GetComponent<Image>().sprite = soundOn;

        }
		
    }

	public void MusicToggle () 
	{
		if (music == 1)
		{
			music = 0;
			
            musicBtn.GetComponent<Image>().sprite = soundOff;
			GameObject.Find("Sounds").transform.GetChild(0).gameObject.SetActive(false);
			
			PlayerPrefs.SetInt (MenuManager.musicKEY, music);
		}

		else
		{
			music = 1;
		    musicBtn.GetComponent<Image>().sprite = soundOn;
			
			GameObject.Find("Sounds").transform.GetChild(0).gameObject.SetActive(true);
			PlayerPrefs.SetInt (MenuManager.musicKEY, music);
		}
	}

    public void ControlsBtn ()
    {
           print(movement);
        // Reads the stored setting rather than the field, flips between 1 and 0, and applies the
        // same button and panel layout as Awake.
        movement = PlayerPrefs.GetInt(MenuManager.movementKEY, 1);
        if (movement == 1)
        {
            // change to manual
            movement = 0;
            PlayerPrefs.SetInt(MenuManager.movementKEY, movement);
            accelerometer = false;

            canvas.transform.GetChild(0).gameObject.SetActive(true);
            canvas.transform.GetChild(1).gameObject.SetActive(false);
			accelBtn.SetActive(true);
			manualBtn.SetActive(false);
		}
        else
        {
            //change to accelerometer
            movement = 1;
            PlayerPrefs.SetInt(MenuManager.movementKEY, movement);
            accelerometer = true;

            canvas.transform.GetChild(1).gameObject.SetActive(true);
            canvas.transform.GetChild(0).gameObject.SetActive(false);
			accelBtn.SetActive(false);
			manualBtn.SetActive(true);
		}
    }
    public void ShowInterstitial()
    {
        
        // Shows the interstitial first, then calls LoadInterstitialAd(true); GarageBtn and
        // MainMenuBtn call this before loading a scene.
        AdmobAd.Instance().ShowInterstitialAd();
        AdmobAd.Instance().LoadInterstitialAd(true);
    }
}
