/*
 * Runs the garage scene, where cars 0, 1 and 2 are browsed, cars 1 and 2 are bought with saved
 * cash, and one is chosen for the race. Start restores the saved settings, ownership and last
 * selected car, then sets the camera animator, arrow buttons and panels to show that car. The
 * arrow handlers change currentCar and carPrice and drive the camera through the 1to2 and 1to3
 * bools. SelectCar and BuyCar save currentCar as the selected car. Ownership of cars 1 and 2 lives
 * in one integer saved under boughtCarsKEY and updated by BuyCar.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageManager : MonoBehaviour
{

    GameObject Cam;
    /// <summary>
    /// Static so the race scene can read it in Awake: 0, 1 or 2 picks P1, P2 or P3.
    /// </summary>
    public static int selectedCar;

    public static int playerCash;

    int carPrice;

    public GameObject buyBtn;
    public GameObject selectBtn;
    public GameObject insufficientFundsPanel;

    Text carPriceTxt;
    Text playerCashTxt;

    public AudioSource buySound;

    public AudioSource insufficientSound;

    /// <summary>
    /// Car currently shown; it becomes selectedCar only through SelectCar or BuyCar.
    /// </summary>
    int currentCar;
    /// <summary>
    /// Cash as displayed, which trails playerCash while DecrementMoney counts down after a
    /// purchase.
    /// </summary>
    int playerCashNow;

    public static string SelectedCarKEY = "selectedCar";
    public static string boughtCarsKEY = "carsBought";
    public static string playerCashKEY = "playerCash";

    /// <summary>
    /// Ownership code, 4 by default. BuyCar moves it from 4 to 6 or 5 to 7 for car 1, and from 4 to
    /// 5 or 6 to 7 for car 2. The buy button shows for car 1 only at 4, and for car 2 at 4 or 6.
    /// </summary>
    public static int boughtCarsInt = 4;
    
    int sound = 1;
	int music = 1;

    public AudioSource musicSource;
    public AudioClip[] musicClips;
    void Start ()
    {
        Time.timeScale = 1;

		sound = PlayerPrefs.GetInt (MenuManager.soundKEY, 1);
		music = PlayerPrefs.GetInt (MenuManager.musicKEY, 1);

		int rand = Random.Range (0, musicClips.Length);
			

        musicSource.clip = musicClips [rand];
        musicSource.Play ();
		// Sound controls the first child of the Sounds object, and music controls the second.
		if (sound == 0)
		{
			GameObject.Find("Sounds").transform.GetChild(0).gameObject.SetActive(false);
		}
		else
		{
			GameObject.Find("Sounds").transform.GetChild(0).gameObject.SetActive(true);
		}

		if (music == 0)
		{
			GameObject.Find("Sounds").transform.GetChild(1).gameObject.SetActive(false);
		}
		else
		{
			GameObject.Find("Sounds").transform.GetChild(1).gameObject.SetActive(true);
		}


		playerCashTxt = GameObject.Find("PlayerCashTxt").GetComponent<Text>();
        carPriceTxt = GameObject.Find("CarPriceTxt").GetComponent<Text>();
        Cam =   GameObject.Find("Main Camera");
        boughtCarsInt = PlayerPrefs.GetInt(boughtCarsKEY, 4);
        playerCash = PlayerPrefs.GetInt(playerCashKEY, 0);
        selectedCar = PlayerPrefs.GetInt(SelectedCarKEY, 0);


        currentCar = selectedCar;

        playerCashNow = playerCash;



        // The two camera bools are set as a pair so that at most one is true; both false leaves
        // the camera on car 0.
        if (selectedCar == 1)
        {
            carPrice = 15000;
            if (boughtCarsInt == 4)
            {
                buyBtn.SetActive(true);
                selectBtn.SetActive(false);
            }
            else
            {
                buyBtn.SetActive(false);
                selectBtn.SetActive(true);
            }
            Cam.GetComponent<Animator>().SetBool("1to2", true);
            Cam.GetComponent<Animator>().SetBool("1to3", false);


            GameObject.Find("1to2Btn").SetActive(false);
            GameObject.Find("2to1Btn").SetActive(true);
            GameObject.Find("1to3Btn").SetActive(false);
            GameObject.Find("3to1Btn").SetActive(false);

            GameObject.Find("Car Selection1").SetActive(false);
            GameObject.Find("Car Selection2").SetActive(true);
            GameObject.Find("Car Selection3").SetActive(false);

        }
        else if (selectedCar == 2)
        {
            carPrice = 35000;
            if (boughtCarsInt == 4 || boughtCarsInt == 6)
            {
                buyBtn.SetActive(true);
                selectBtn.SetActive(false);
            }
            else
            {
                buyBtn.SetActive(false);
                selectBtn.SetActive(true);
            }
            Cam.GetComponent<Animator>().SetBool("1to3", true);
            Cam.GetComponent<Animator>().SetBool("1to2", false);

            GameObject.Find("1to2Btn").SetActive(false);
            GameObject.Find("2to1Btn").SetActive(false);
            GameObject.Find("1to3Btn").SetActive(false);
            GameObject.Find("3to1Btn").SetActive(true);

            GameObject.Find("Car Selection1").SetActive(false);
            GameObject.Find("Car Selection2").SetActive(false);
            GameObject.Find("Car Selection3").SetActive(true);
        }
        else
        {
            // Car 0 is never offered for purchase, so only the select button is shown.
            buyBtn.SetActive(false);
            selectBtn.SetActive(true);


            GameObject.Find("1to2Btn").SetActive(true);
            GameObject.Find("2to1Btn").SetActive(false);
            GameObject.Find("1to3Btn").SetActive(true);
            GameObject.Find("3to1Btn").SetActive(false);

            GameObject.Find("Car Selection1").SetActive(true);
            GameObject.Find("Car Selection2").SetActive(false);
            GameObject.Find("Car Selection3").SetActive(false);
        }

        carPriceTxt.text = "Buy for $" + carPrice;
    }

    /// <summary>
    /// car1to2 and car1to3 set the price and the buy or select button from the ownership code
    /// before starting the camera move.
    /// </summary>
    public void car1to2 ()
    {
        carPrice = 15000;
        currentCar = 1;
        if (boughtCarsInt == 4)
        {
            buyBtn.SetActive(true);
            selectBtn.SetActive(false);
        }
        else
        {
            buyBtn.SetActive(false);
            selectBtn.SetActive(true);
        }
        Cam.GetComponent<Animator>().SetBool("1to2", true);
        Cam.GetComponent<Animator>().SetBool("1to3", false);

        carPriceTxt.text = "Buy for $" + carPrice;
    }
    public void car1to3 ()
    {
        carPrice = 35000;
        currentCar = 2;
        if (boughtCarsInt == 4 || boughtCarsInt == 6)
        {
            buyBtn.SetActive(true);
            selectBtn.SetActive(false);
        }
        else
        {
            buyBtn.SetActive(false);
            selectBtn.SetActive(true);
        }
        Cam.GetComponent<Animator>().SetBool("1to3", true);
        Cam.GetComponent<Animator>().SetBool("1to2", false);

        carPriceTxt.text = "Buy for $" + carPrice;
    }
    /// <summary>
    /// Returning to car 0 clears both camera bools; the price text keeps the last car's price.
    /// </summary>
    public void car2to1 ()
    {
        currentCar = 0;
        buyBtn.SetActive(false);
        selectBtn.SetActive(true);
        Cam.GetComponent<Animator>().SetBool("1to2", false);
        Cam.GetComponent<Animator>().SetBool("1to3", false);
    }
    public void car3to1 ()
    {
        currentCar = 0;
        buyBtn.SetActive(false);
        selectBtn.SetActive(true);
        Cam.GetComponent<Animator>().SetBool("1to3", false);
        Cam.GetComponent<Animator>().SetBool("1to2", false);
    }

    public void SelectCar ()
    {
        selectedCar = currentCar;
        PlayerPrefs.SetInt(SelectedCarKEY, currentCar);
        ShowInterstitial();
       // Saves the choice before loading build index 2, whose GameManager reads selectedCar in
       // Awake.
       Application.LoadLevel(2);
    }
    public void BuyCar ()
    {
        selectedCar = currentCar;
        // Reloads cash from PlayerPrefs so that money saved by the last race is counted.
        playerCash = PlayerPrefs.GetInt(playerCashKEY, 0);

        playerCashNow = playerCash;


        // Exactly the price is enough: with 15000 cash, car 1 can be bought, leaving 0.
        if (playerCashNow >= carPrice)
        {
            boughtCarsInt = PlayerPrefs.GetInt(boughtCarsKEY, 4);

            if (currentCar == 1)
            {
                if (boughtCarsInt == 4)
                {
                    PlayerPrefs.SetInt(boughtCarsKEY, 6);
                }
                if (boughtCarsInt == 5)
                {
                    PlayerPrefs.SetInt(boughtCarsKEY, 7);
                }
            }
            if (currentCar == 2)
            {
                if (boughtCarsInt == 4)
                {
                    PlayerPrefs.SetInt(boughtCarsKEY, 5);
                }
                if (boughtCarsInt == 6)
                {
                    PlayerPrefs.SetInt(boughtCarsKEY, 7);
                }
            }
            // Read back so that the field matches what was stored, including when no transition
            // applied.
            boughtCarsInt = PlayerPrefs.GetInt(boughtCarsKEY, 4);

            buySound.Play();

            playerCash = playerCash - carPrice;
            PlayerPrefs.SetInt(playerCashKEY, playerCash);
            PlayerPrefs.SetInt(SelectedCarKEY, selectedCar);


            buyBtn.SetActive(false);
            selectBtn.SetActive(true);



            // Starts the count-down of the displayed cash; the saved value is already reduced.
            Invoke("DecrementMoney", 0.01f);
        }
        else
        {
            insufficientSound.Play();
            insufficientFundsPanel.SetActive(true);
        }

    }

    public void LoadLevel (int lvl)
    {
        Application.LoadLevel(lvl);
    }

	// Update is called once per frame
	void Update ()
    {

        if (Input.GetKeyDown("escape"))
        {
            Application.LoadLevel("Main Menu");
        }



       // Refreshed every frame so that the count-down from DecrementMoney shows while it runs.
       playerCashTxt.text = "$"+playerCashNow;
	}

    void DecrementMoney ()
    {
        // Drops the display by 100 per call and schedules itself again until the display is no
        // longer above playerCash. Prices are multiples of 100, so 20050 after buying car 1 goes
        // to 5050 in 150 steps and stops exactly.
        if (playerCash < playerCashNow)
        {
            playerCashNow = playerCashNow - 100;
            Invoke("DecrementMoney", 0.001f);
        }
    }
    public void ShowInterstitial()
    {

        AdmobAd.Instance().ShowInterstitialAd();
        AdmobAd.Instance().LoadInterstitialAd(true);
    }
}
