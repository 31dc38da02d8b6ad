using UnityEngine;

/// <summary>
/// Carries the chosen car and colour indices across scenes; persists after its first scene unloads.
/// </summary>
public class CarColors : MonoBehaviour
{
    public static CarColors Instance;

    public Color[] CarColorsArray;
    public int SelectedCar,SelectedCarColor;

    private void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

}
