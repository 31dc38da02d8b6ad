/*
 * Turns Escape-key releases into navigation that depends on the active scene's name. In the main
 * menu it opens or closes panels, in car selection it steps back a screen, and in the main game it
 * hands off to that scene's manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackButtonManager : MonoBehaviour
{
    Scene currentScene;

    public GameObject MainMenuScreen, SettingScreen, ExitScreen;

    public CarSelectionManager CarSelectionManagerInstance;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Key-up fires once per press.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            currentScene = SceneManager.GetActiveScene();
            switch (currentScene.name)
            {

                case "MainMenu":
                    // An open exit prompt closes first, the bare main menu opens it, and settings
                    // returns to the main menu.
                    if (ExitScreen.activeSelf)
                    {
                        ExitScreen.SetActive(false);
                    }
                    else if (MainMenuScreen.activeSelf)
                    {
                        ExitScreen.SetActive(true);
                    }
                    else if (SettingScreen.activeSelf)
                    {
                        SettingScreen.SetActive(false);
                        MainMenuScreen.SetActive(true);
                    }
                    
                    break;

                case "CarSelection":
                    // If car screen 0 is active, the car list is showing, so Escape goes home;
                    // otherwise the mode panel is showing and Escape returns to the car list.
                    if(CarSelectionManagerInstance.CarSelectionScreens[0].activeSelf)
                    {
                        CarSelectionManagerInstance.OnClickHomeButton();
                    }
                    else
                    {
                        CarSelectionManagerInstance.GoToCarSelectionScreen();
                    }

                    break;

                case "MainGame":
				MainGameManager.Instance.OnClickBackButton();
                break;
            }

      
       }
    }


    public void OnClickExitYesButton()
    {
        Application.Quit();
    }

    public void OnClickExitNOButton()
    {
        ExitScreen.SetActive(false);
    }
}
