using UnityEngine;

public class BGSoundManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Keeps the music object and its playback alive through scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

}
