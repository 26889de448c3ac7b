/*
 * Button handlers that reload the current scene or flip GameManager.accelerometer without saving
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIFuncs : MonoBehaviour 
{
	public void Restart()
	{
		Application.LoadLevel (Application.loadedLevel);
	}

	public void AccelerometerToggle()
	{
		GameManager.accelerometer = !GameManager.accelerometer;
	}
}
