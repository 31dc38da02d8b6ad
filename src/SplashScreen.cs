/*
 * Waits half a second, then loads the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{

	void Start ()
	{
		Invoke ("LoadMainMenu", 0.5f);
	}

	void LoadMainMenu ()
	{
		SceneManager.LoadScene (1);
	}
}
