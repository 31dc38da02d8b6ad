using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
	public static string SceneName;
    // Start is called before the first frame update
    void Start()
    {
        // The 0.1 s delay lets the loading scene show before the target scene replaces it.
        Invoke("LoadScene", 0.1f);
    }

	void LoadScene()
	{
		SceneManager.LoadScene(SceneName);
	}
}
