/*
 * Drives the car and mode selection scene. On start it moves the banner to the bottom, requests an
 * interstitial, shows the current car and paints it with palette colour 0. Next and previous
 * buttons cycle between two cars. Colour buttons recolour the current car's material and record
 * the choice in the persistent CarColors object. Mode buttons store the game mode and target scene
 * in static fields, then open the loading scene, which loads that target.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CarSelectionManager : MonoBehaviour
{
    /// <summary>
    /// One material per car, indexed by CurrentCarIndex like Cars.
    /// </summary>
    public Material[] CarsMaterial;
    public GameObject[] Cars;

    public int CurrentCarIndex;


    public GameObject[] CarSelectionScreens;
    public GameObject ModeSelectionScreen;
    // Start is called before the first frame update
    void Start()
    {
        // Re-show the banner only when its position changes, since ShowBanner reads
        // SharedData.BannerPosition.
        if(SharedData.BannerPosition != SharedData.BOTTOM_CENTER)
        {
            SharedData.BannerPosition = SharedData.BOTTOM_CENTER;

			if (PhotonAdManager.Instance)
			{
				PhotonAdManager.Instance.ShowBanner();
			}
        }

        if (PhotonAdManager.Instance)
        {
            PhotonAdManager.Instance.ShowInsterstitial();
        }
        SetSelectedCar();
        GoToCarSelectionScreen();

        // Both car materials start in palette colour 0, then the current car is recorded as using
        // colour 0.
        CarsMaterial[0].color = CarColors.Instance.CarColorsArray[0];
        CarsMaterial[1].color = CarColors.Instance.CarColorsArray[0];

        OnclickColorChangeButton(0);
    }

    public void OnClickHomeButton()
    {
        SoundManager.Instance.PlayTapSound();

    
            LoadingScreen.SceneName = "MainMenu";
            OpenLoadingScene();
    }

    void OpenLoadingScene()
    {
        SceneManager.LoadScene("LoadingScreen");
    }

    public void OnclickColorChangeButton(int ColorIndex)
    {
        SoundManager.Instance.PlayTapSound();

        if (CarColors.Instance)
        {
            CarColors.Instance.SelectedCarColor = ColorIndex;
            CarColors.Instance.SelectedCar = CurrentCarIndex;
            CarsMaterial[CurrentCarIndex].color = CarColors.Instance.CarColorsArray[ColorIndex];
        }
    }

    public void GoToModeSelectionScreen()
    {
		SoundManager.Instance.PlayTapSound();

		for (int i = 0; i < CarSelectionScreens.Length; i++)
        {
            CarSelectionScreens[i].SetActive(false);
        }

        ModeSelectionScreen.SetActive(true);
    }

    public void GoToCarSelectionScreen()
    {
        SoundManager.Instance.PlayTapSound();

        ModeSelectionScreen.SetActive(false);
        for (int i = 0; i < CarSelectionScreens.Length; i++)
        {
            CarSelectionScreens[i].SetActive(true);
        }
    }

    public void LoadOneWay()
    {
        SoundManager.Instance.PlayTapSound();

        SharedData.GAME_MODE = "OneWay";
        // LoadingScreen reads this static name after the loading scene starts, so it must be set
        // before loading.
        LoadingScreen.SceneName = "MainGame";
        OpenLoadingScene();
    }

    public void LoadTwoWay()
    {
        SoundManager.Instance.PlayTapSound();

        SharedData.GAME_MODE = "TwoWay";
        LoadingScreen.SceneName = "MainGame";
        OpenLoadingScene();
    }

    public void ShowNextCar()
    {
        SoundManager.Instance.PlayTapSound();

        CurrentCarIndex += 1;
        // Wraps in a two-car cycle: 0 → 1 → 0. ShowPreCar goes 0 → 1 the other way.
        if (CurrentCarIndex > 1)
        {
            CurrentCarIndex = 0;
        }
        SetSelectedCar();
    }

    public void ShowPreCar()
    {
        SoundManager.Instance.PlayTapSound();

        CurrentCarIndex -= 1;
        if (CurrentCarIndex < 0)
        {
            CurrentCarIndex = 1;
        }
        SetSelectedCar();
    }

    void SetSelectedCar()
    {
        for (int i = 0; i < Cars.Length; i++)
        {
            Cars[i].SetActive(false);
        }

        Cars[CurrentCarIndex].SetActive(true);
        // Keeps the persistent selection in sync so the choice survives the scene change.
        CarColors.Instance.SelectedCar = CurrentCarIndex;
    }
}
