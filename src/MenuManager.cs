/*
 * Drives the main menu. Awake logs the screen, preloads an interstitial ad, resets time scale and
 * starts a random music clip. Start reads the sound, music and control-mode settings from
 * PlayerPrefs and mirrors each one onto a button sprite, a child of the "Sounds" object and the
 * static GameManager.accelerometer flag. The toggle handlers flip those same fields and write them
 * back under the shared static keys. SettingsBtn and MenuBtn swap the camera's animation clip, so
 * they need Start to have set camAnimation first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour 
{
	GameObject MenuCam;
	public AnimationClip[] menuCamClips;
	public GameObject cam;
	public GameObject accelBtn,manualBtn;
	public string rateUSLink = string.Empty;
	public string moreGamesLink = string.Empty;

	public GameObject soundBtn, musicBtn;
	public GameObject quitPanel;

	/// <summary>
	/// Static keys let other scripts read the same preferences; ScorePanelManager checks soundKEY
	/// before playing its tally sound.
	/// </summary>
	static public string playerMoneyKEY = "Money";
	static public string soundKEY = "Sound";
	static public string musicKEY = "Music";
	static public string movementKEY = "movement";
	/// <summary>
	/// Each setting is held as 0 or 1; the default of 1 means on, or accelerometer control for
	/// movement.
	/// </summary>
	private int sound = 1,music = 1, money, movement;
	Animation camAnimation;
	public Sprite soundOn, soundOff;

	public AudioClip[] menuMusic;
	public AudioSource musicSource;

	void Awake()
	{
		GoogleAnalytics.instance.LogScreen ("Traffic Cruiser: Main Menu");
		AdmobAd.Instance ().LoadInterstitialAd (true);
		// Resets time scale to 1 so animations and Invoke timers in this scene run at normal
		// speed, whatever scale was in force before loading.
		Time.timeScale = 1;
		// The integer Random.Range excludes its upper bound, so three clips give index 0, 1 or 2;
		// an empty array makes the indexing fail.
		int rand = Random.Range (0, menuMusic.Length);
		musicSource.clip = menuMusic [rand];
		musicSource.Play ();
	}

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			quitPanel.SetActive (true);
		}
	}

	void Start () 
	{
		sound = PlayerPrefs.GetInt (soundKEY, 1);
		music = PlayerPrefs.GetInt (musicKEY, 1);
		money = PlayerPrefs.GetInt (playerMoneyKEY, 0);
		movement = PlayerPrefs.GetInt (movementKEY, 1);
		// Child 0 of "Sounds" follows the sound setting and child 1 follows music; any stored
		// value other than 0 counts as on.
		if (sound == 0) {
			soundBtn.GetComponent<Image> ().sprite = soundOff;
			GameObject.Find ("Sounds").transform.GetChild (0).gameObject.SetActive (false);
		} else {
			soundBtn.GetComponent<Image> ().sprite = soundOn;
			GameObject.Find ("Sounds").transform.GetChild (0).gameObject.SetActive (true);
		}

		if (music == 0) {
			musicBtn.GetComponent<Image> ().sprite = soundOff;
			GameObject.Find ("Sounds").transform.GetChild (1).gameObject.SetActive (false);
		} else {
			musicBtn.GetComponent<Image> ().sprite = soundOn;
			GameObject.Find ("Sounds").transform.GetChild (1).gameObject.SetActive (true);
		}

		// Only one of the two buttons is active at a time: movement 0 turns the accelerometer off
		// and shows accelBtn, and any other value does the reverse.
		if (movement == 0) {
			accelBtn.SetActive (true);
			manualBtn.SetActive (false);

			GameManager.accelerometer = false;
		} else {
			accelBtn.SetActive (false);
			manualBtn.SetActive (true);

			GameManager.accelerometer = true;
		}
		camAnimation = cam.GetComponent<Animation> ();
	}

	public void SettingsBtn()
	{
		GoogleAnalytics.instance.LogScreen ("Traffic Cruiser: Settings Menu");
		// Clip 2 opens the settings view and clip 1 returns to the menu, so menuCamClips needs at
		// least three entries.
		camAnimation.clip = menuCamClips [2];
		camAnimation.Play ();
	}

	public void MenuBtn()
	{
		camAnimation.clip = menuCamClips [1];
		camAnimation.Play ();
	}

	public void PlayBtn()
	{
		Application.LoadLevel ("Garage");
	}

	public void LoadLevel (int lvl)
	{
		Application.LoadLevel (lvl);
	}

	public void SoundToogle()
	{
		// Only a value of 1 counts as on here; any other value is switched to 1 and saved.
		if (sound == 1) {
			sound = 0;
			soundBtn.GetComponent<Image> ().sprite = soundOff;
			GameObject.Find ("Sounds").transform.GetChild (0).gameObject.SetActive (false);

			PlayerPrefs.SetInt (soundKEY, sound);
		} else {
			sound = 1;
			soundBtn.GetComponent<Image> ().sprite = soundOn;
			GameObject.Find ("Sounds").transform.GetChild (0).gameObject.SetActive (true);
			PlayerPrefs.SetInt (soundKEY, sound);
		}
	}

	public void MusicToogle()
	{
		if (music == 1) {
			music = 0;
			musicBtn.GetComponent<Image> ().sprite = soundOff;
			GameObject.Find ("Sounds").transform.GetChild (1).gameObject.SetActive (false);

			PlayerPrefs.SetInt (musicKEY, music);
		} else {
			music = 1;
			musicBtn.GetComponent<Image> ().sprite = soundOn;
			GameObject.Find ("Sounds").transform.GetChild (1).gameObject.SetActive (true);
			PlayerPrefs.SetInt (musicKEY, music);
		}
	}

	public void MovementToggle()
	{
		if (movement == 1) {
			GoogleAnalytics.instance.LogScreen ("Traffic Cruiser: Manual Btns Control");
			movement = 0;
			PlayerPrefs.SetInt (movementKEY, movement);

			GameManager.accelerometer = false;
			accelBtn.SetActive (true);
			manualBtn.SetActive (false);
		} else {
			GoogleAnalytics.instance.LogScreen ("Traffic Cruiser: Accelerometer Control");
			movement = 1;
			PlayerPrefs.SetInt (movementKEY, movement);
			GameManager.accelerometer = true;
			accelBtn.SetActive (false);
			manualBtn.SetActive (true);
		}
	}

	public void MoreGames()
	{
		Application.OpenURL (moreGamesLink);
	}

	public void RateUs()
	{
		Application.OpenURL (rateUSLink);
	}

	public void QuitGame()
	{
		GoogleAnalytics.instance.LogScreen ("Traffic Cruiser: Quit Game");
		Application.Quit ();
	}

	public void ShowInterstitial()
	{
		// A new interstitial is requested right after showing one, so the next call has an ad
		// ready.
		AdmobAd.Instance ().ShowInterstitialAd ();
		AdmobAd.Instance ().LoadInterstitialAd (true);
	}

}
