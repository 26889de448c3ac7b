/*
 * Animates the end-of-run tally. Start converts GameManager.dist to kilometres, then uses Invoke
 * to start the three lane animations at 0.1, 0.5 and 1 s and the tally sound at 0 s, stopping the
 * sound at 1.5 s. Each lane animation starts, 0.6 s later, a counter that keeps rescheduling
 * itself until it reaches its target. Update derives all the cash and score texts from those
 * counters every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Globalization;

public class ScorePanelManager : MonoBehaviour 
{
	public GameObject DistanceLane,CloseCallLane, TopSpeedLane;
	bool disLaneCalled, closeCallCalled, topSpeedCalled;
	public Text distCashTxt, closeCallsCashTxt, topspeedCashTxt, totalCashTxt, totalScoreTxt;
	int currCalls, currTopSpeed, currScore, currMoney;
	float currDist, totalDist;
	int totalMoney;
	void Start () 
	{
		// Distance is turned into kilometres and rounded to two decimals, e.g. 1234 becomes 1.23;
		// both formatting and parsing use the invariant culture's "." separator.
		string distKmText = (GameManager.dist / 1000).ToString ("f2", CultureInfo.InvariantCulture);
		totalDist = float.Parse (distKmText, CultureInfo.InvariantCulture.NumberFormat);
		totalMoney = GameManager.money;
		Invoke ("DisLanAnim", 0.1f);
		Invoke ("CloseCallAnim", 0.5f);
		Invoke ("TopSpeedAnim", 1f);
		Invoke ("PlaySound", 0f);
		Invoke ("StopSound", 1.5f);
	}

	void PlaySound()
	{
		if (PlayerPrefs.GetInt (MenuManager.soundKEY, 1) == 1) {
			gameObject.GetComponent<AudioSource> ().Play ();
		}
	}

	void StopSound()
	{
		gameObject.GetComponent<AudioSource>().Stop();
	}

	void DisLanAnim()
	{
		DistanceLane.GetComponent<Animation> ().Play ();
		Invoke ("IncrementDist", 0.6f);
	}

	void IncrementDist()
	{
		// Counts up 0.01 km per step, every 0.01 s or the next frame. For 1.23 km that is about
		// 123 steps, so the last value can overshoot by one step.
		if (currDist < totalDist) {
			currDist += 0.01f;
			Invoke ("IncrementDist", 0.01f);
		}
	}

	void CloseCallAnim()
	{
		CloseCallLane.GetComponent<Animation> ().Play ();
		Invoke ("IncrementClose", 0.6f);
	}

	void IncrementClose()
	{
		if (currCalls < CarAnimMovement.closeCalls) {
			currCalls += 1;
			Invoke ("IncrementClose", 0.1f);
		}
	}

	void TopSpeedAnim()
	{
		TopSpeedLane.GetComponent<Animation> ().Play ();
		Invoke ("IncrementTop", 0.6f);
	}

	void IncrementTop()
	{
		if (currTopSpeed < CarAnimMovement.topSpeedTime) {
			currTopSpeed += 1;
			Invoke ("IncrementTop", 0.1f);
		}
	}

	void Update()
	{
		// Cash rates are 500 per km, 50 per close call and 10 per top-speed unit. Score uses 1000,
		// 500 and 100, so 1.23 km with 2 calls and 3 units gives 1230 + 1000 + 300 = 2530.
		distCashTxt.text = Mathf.Round (currDist * 500).ToString ();
		closeCallsCashTxt.text = (currCalls * 50).ToString ();
		topspeedCashTxt.text = (currTopSpeed * 10).ToString ();
		currScore = Mathf.RoundToInt (currDist * 1000 + currCalls * 500 + currTopSpeed * 100);
		totalCashTxt.text = currMoney.ToString ();
		totalScoreTxt.text = currScore.ToString ();
		// Once the running total reaches GameManager.money it is clamped there and the sound is
		// stopped every frame. Until then the total combines the animated distance with the full
		// close-call and top-speed counts.
		if (currMoney >= totalMoney) {
			StopSound ();
			currMoney = totalMoney;
		} else {
			currMoney = Convert.ToInt32 (currDist * 500) + CarAnimMovement.closeCalls * 50 + CarAnimMovement.topSpeedTime * 10;
		}
	}
}
