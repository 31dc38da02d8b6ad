/*
 * Runs one driving session and drives it through Unity `Invoke` timers. At start it loads the
 * saved coin and trophy counts from PlayerPrefs, optionally runs a 3-2-1 countdown, then arms
 * three self-rescheduling loops: score, vehicle spawning and green-light trophies. Each frame
 * `Update` refreshes the HUD and changes `PlayerController.Instance.CarVelocity` according to
 * `DriveStatus`, which the pedal handlers set. A rear collision ends play, shows an explosion and,
 * after about 2.5 seconds, opens either a revive offer or the game-over screen. Pausing saves
 * speed and lateral position, and `LetTheGameBegins` restores them after the countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainGameManager : MonoBehaviour {

    public GameObject[] RoadBlocks;
    /// <summary>
    /// Assigned in Awake so other scripts can reach this manager; if several exist, the last one to
    /// wake wins.
    /// </summary>
    public static MainGameManager Instance;
    public GameObject[] Vehicles;

    [Header("**************** UI *************")]
    public GameObject PauseScreen;
    public Text ScoreText;
    public Text SpeedText;
    public Text CoinText;
    public Text DistanceText;
    public int Score;
    public int Coins;
    /// <summary>
    /// Holds "Break", "Accelerator" or empty; the pedal handlers write it and ControlDriveSpeed
    /// reads it every frame.
    /// </summary>
    public string DriveStatus;

    [Header("**************** PAUSE MANAGER *************")]
    public bool IsStarted;

    [Header("**************** SPAWN  MANAGER *************")]
    public GameObject SpawnedParent;
    /// <summary>
    /// Starts at 3 seconds and is recomputed every spawn cycle as 200 divided by the car velocity,
    /// floored at 1; UpdateScore also derives its interval from it.
    /// </summary>
    public float VehicleSpawnDelay = 3f;
    /// <summary>
    /// After each SpawnTrackModule call this holds at most the two newest road modules.
    /// </summary>
    public List<GameObject> BlockList = new List<GameObject>();

    [Header("**************** GAME OVER *************")]
    public GameObject EmptyMask;
    public GameObject ExplosionParticle;
    public GameObject GameEndScreen;
    public GameObject GameOverScreen;
    public GameObject LifeScreen;
    public Animator GameOverAnimator;
    public Text TotalScoreText;
    public Text TotalDistanceText;
    public Text CloseOverTakesText;
    public Text TotalCoinsText;

    public bool IsGameOver;
    public Color CrashedColor;

    /// <summary>
    /// Throttle flags for ControlDriveSpeed, cleared when a speed step runs and set back by the
    /// Enable methods after a delay.
    /// </summary>
    public bool CanChangeSpeed = true;
    public bool CanDecreaseSpeed = true;
    public int MininumSpeed = 15;
    public int MaximumSpeed = 110;

    [Header("**************** COUNTER *************")]
    public int Counter = 3;
    public Text CounterText;
    public GameObject CounterScreen;
    /// <summary>
    /// Lateral clamp x saved on pause; zero means nothing was saved, so play restarts centred.
    /// </summary>
    public float PauseTimeX;

    [Header("**************** DEVELOPER ONLY *************")]
    public bool DoShowTimer = false;

    [Header("**************** TROPHY MANAGER *************")]
    public GameObject GreenLight;
    public GameObject FireworksParticle;
    public GameObject FlowerParticle;
    public GameObject FlowerParticlePosition;
    public GameObject PlayerObject;
    public Text TrophyLable;
    public int TrophyCounter;
    /// <summary>
    /// Speed saved on pause; zero otherwise, which makes LetTheGameBegins fall back to
    /// MininumSpeed.
    /// </summary>
    private int OldSpeed;
    /// <summary>
    /// z position of the next road module; it grows by 500 on every spawn.
    /// </summary>
    private int NextPosition = 500;

	private void Awake()
	{
        Instance = this;
	}
	/// <summary>
	/// If the key is missing, a 0 is written and saved so later runs find it; both branches then
	/// read the value back and show it on the HUD and on the game-over total.
	/// </summary>
	void GetCoinData(){
        if(PlayerPrefs.HasKey(SharedData.COIN_KEY)){
            Coins = PlayerPrefs.GetInt(SharedData.COIN_KEY);
            CoinText.text = Coins.ToString();
            TotalCoinsText.text = Coins.ToString();
        } else {
            PlayerPrefs.SetInt(SharedData.COIN_KEY,0);
            PlayerPrefs.Save();

            Coins = PlayerPrefs.GetInt(SharedData.COIN_KEY);
            CoinText.text = Coins.ToString();
            TotalCoinsText.text = Coins.ToString();
       }
    }
    /// <summary>
    /// Same pattern as GetCoinData, for the trophy count; UpdateTrophyCounter calls it again to
    /// refresh the label.
    /// </summary>
    void GetTrophyData(){
        if(PlayerPrefs.HasKey(SharedData.TROPHY_KEY)){
            TrophyCounter = PlayerPrefs.GetInt(SharedData.TROPHY_KEY);
            TrophyLable.text = TrophyCounter.ToString();
        }else{
            PlayerPrefs.SetInt(SharedData.TROPHY_KEY,0);
            PlayerPrefs.Save();

            TrophyCounter = PlayerPrefs.GetInt(SharedData.TROPHY_KEY);
            TrophyLable.text = TrophyCounter.ToString();
        }
    }
    void Start (){
        // Keeps the device screen on during the drive.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (PhotonAdManager.Instance)
        {
            SharedData.BannerPosition = SharedData.BOTTOM_CENTER;
            PhotonAdManager.Instance.ShowBanner();
        }

        GetCoinData ();
        GetTrophyData ();
        // Only the first start depends on DoShowTimer; resume and revive always go through
        // ShowCounterScreen.
        if (DoShowTimer)
        {
            ShowCounterScreen();
        }
        else
        {
            LetTheGameBegins();
        }
    }

    /// <summary>
    /// Stops the car and ticks StartCounter once a second; while CounterScreen is active, scoring
    /// and idle slowdown are also suppressed.
    /// </summary>
    void ShowCounterScreen(){
        PlayerController.Instance.CanMoveCar = false;
        CounterScreen.SetActive(true);
        Invoke ("StartCounter",1f);
    }
    /// <summary>
    /// Trace with Counter 3: ticks at 1 s, 2 s and 3 s show "2", "1" and "GO!". The tick at 4 s
    /// finds Counter 0, hides the screen, starts play and resets the text to "3" for the next
    /// countdown.
    /// </summary>
    void StartCounter(){
        if (Counter > 0)
        {
            Counter--;
            if (Counter == 0)
            {
                CounterText.text = "GO!";
            }
            else{
                CounterText.text = Counter.ToString();
            }
            Invoke ("StartCounter",1f);
        }
        else
        {
            CounterScreen.SetActive(false);
            LetTheGameBegins();
            Counter = 3;
            CounterText.text = Counter.ToString();
        }
    }
    /// <summary>
    /// Restores the state OnClickPauseButton saved. For example, pausing at 60 resumes at 60, while
    /// a saved 10 or a fresh start gives MininumSpeed 15.
    /// </summary>
    void LetTheGameBegins()
    {
        PlayerController.Instance.CarDriveAudioSource.enabled = true;

        if (PauseTimeX != 0)
        {
            PlayerController.Instance.PositionClamp.x = PauseTimeX;
        }
        else
        {
            PlayerController.Instance.PositionClamp.x = 0f;
        }
        // Cleared so a later revive, which never passes through pause, does not reuse a stale
        // position.
        PauseTimeX = 0;

        if (OldSpeed > MininumSpeed)
        {
            PlayerController.Instance.CarVelocity = OldSpeed;
        } else {
            PlayerController.Instance.CarVelocity = MininumSpeed;
        }
        OldSpeed = 0;
        IsGameOver = false;
        PlayerController.Instance.CanMoveCar = true; 

        // IsStarted is set once the loops are armed, so a pause and resume does not arm a second
        // green light, score loop and spawn loop on top of the ones already running.
        if(!IsStarted) {
            // The int overload excludes its upper bound, so the first green light appears 30 to 39
            // seconds in.
            int greenLightTime = Random.Range(30,40);
            Invoke("SpawnGreenLight", greenLightTime);

            // The first score tick comes after 0.6 s at the default delay of 3; each tick after
            // that reschedules itself at half the delay.
            Invoke("UpdateScore",(VehicleSpawnDelay / 5));
            Invoke("SpawnRoadVehicles",5f);

            IsStarted = true;
        }
    }

    void Update(){
        // After a crash the HUD freezes, so the distance text that OnCollideWithVehicleBack copies
        // stays final.
        if(IsGameOver){return;}

        SpeedText.text = PlayerController.Instance.CarVelocity.ToString() + "KMH";

        // Scaled by 0.001 for display, so a Distance of 1234 shows "1.23 KM".
        float distance = PlayerController.Instance.Distance * 0.001f;
        DistanceText.text = distance.ToString("F2") + " KM";

       ControlDriveSpeed();
    }

    /// <summary>
    /// The brake step is not throttled, so it takes 10 off every frame: from 60 that gives 50, 40,
    /// 30, 20, then clamps to 15. With no pedal pressed, speed drops by 1 every 0.7 s. The
    /// accelerator adds 1 every 0.1 s, up to MaximumSpeed.
    /// </summary>
    void ControlDriveSpeed(){
        if(DriveStatus == "Break"){
            if(PlayerController.Instance.CarVelocity > MininumSpeed){
                PlayerController.Instance.CarVelocity -= 10;

                if(PlayerController.Instance.CarVelocity < MininumSpeed){
                    PlayerController.Instance.CarVelocity = MininumSpeed;
                }
            }
        }

        if(CanDecreaseSpeed){
            if(DriveStatus == string.Empty){
                CanDecreaseSpeed = false;
                Invoke("EnableDescraseSpeed",0.7f);

                // Idle slowdown is skipped while the countdown is showing.
                if(PlayerController.Instance.CarVelocity > MininumSpeed && !CounterScreen.activeSelf){
                    PlayerController.Instance.CarVelocity -=1;
                }
            }
        }
        if(CanChangeSpeed){
            // The 0.1 s timer restarts whether or not the accelerator is held, so the
            // accelerator's first step can lag by up to 0.1 s.
            CanChangeSpeed = false;
            Invoke("EnableCanChangeSpeed",0.1f);

            if(DriveStatus == "Accelerator"){
                if(PlayerController.Instance.CarVelocity < MaximumSpeed){
                    PlayerController.Instance.CarVelocity += 1;
                }
            }
        }
    }

    void EnableCanChangeSpeed(){
        CanChangeSpeed = true;
    }

    void EnableDescraseSpeed(){
        CanDecreaseSpeed = true;
    }

    /// <summary>
    /// Once IsGameOver is set, the loop stops rescheduling itself; a revive arms it again because
    /// IsStarted is reset.
    /// </summary>
    void UpdateScore(){
        if (IsGameOver == true) {return;}

        if (!CounterScreen.activeSelf) {
            Score += 1;
            ScoreText.text = Score.ToString();    
        }
        // Because the delay is reread on every tick, faster driving scores faster: at velocity 100
        // the delay is 2, so the score rises once a second.
        Invoke("UpdateScore",(VehicleSpawnDelay / 2));
    }
     
	/// <summary>
	/// Places a copy of RoadBlocks[0] 500 units past the previous one and keeps only two. For
	/// example, calls place modules at z 500, 1000 and 1500, and the third call destroys the one at
	/// 500.
	/// </summary>
	public void SpawnTrackModule()
	{
        GameObject instantiateBlock = Instantiate(RoadBlocks[0]);
        Vector3 localPos = instantiateBlock.transform.localPosition;
        localPos.z = NextPosition;
        instantiateBlock.transform.localPosition = localPos;
        instantiateBlock.SetActive(true);

        BlockList.Add(instantiateBlock);

        if(BlockList.Count == 3){
            Destroy(BlockList[0]);
            BlockList.RemoveAt(0);
        }

        NextPosition = NextPosition + 500;
	}
    
    /// <summary>
    /// Every pickup is written and saved immediately, so collected coins persist even if the
    /// session is abandoned.
    /// </summary>
    public void OnCoinRecieved(){
        PlayerController.Instance.CoinPickUpAudioSource.Play();
        Coins +=1;
        CoinText.text = Coins.ToString();
        TotalCoinsText.text = Coins.ToString();
        PlayerPrefs.SetInt(SharedData.COIN_KEY,Coins);
        PlayerPrefs.Save();
    }
    
    /// <summary>
    /// The guard makes repeated hits during the same crash do nothing.
    /// </summary>
    public void OnCollideWithVehicleBack(){
        if (IsGameOver) {
            return;
        }

        IsGameOver = true;

        EmptyMask.SetActive(true);

        PlayerController.Instance.CarDriveAudioSource.enabled = false;
        PlayerController.Instance.CarCrashedAudioSource.enabled = true;

        GameObject explosionObject = Instantiate(ExplosionParticle);
        // The explosion is not parented, so its local position equals the car's world position.
        explosionObject.transform.localPosition = PlayerController.Instance.CarParent.transform.position;
        explosionObject.SetActive(true);

        PlayerController.Instance.CarVelocity = 0;

        Invoke("PlayInAnimation",2.5f);

        TotalScoreText.text = Score.ToString();
        TotalDistanceText.text = DistanceText.text;

        // Scheduled 0.01 s after PlayInAnimation, whose HideAllScreen would otherwise hide the
        // screen chosen here.
        Invoke("DelayedGameoverScreen",2.51f);
    }
    void DelayedGameoverScreen()
    {
        // The threshold equals the 250 coins that ResumeDriveSession deducts for a revive.
        if (Coins >= 250)
        {
            LifeScreen.SetActive(true);
        }
        else
        {
            if (PhotonAdManager.Instance)
            {
                SharedData.BannerPosition = SharedData.BOTTOM_CENTER;
                PhotonAdManager.Instance.ShowBanner();
            }
            GameOverScreen.SetActive(true);
        }
    }

    /// <summary>
    /// Reviving clears the spawned vehicles but keeps coin sets. The loops' pending calls are
    /// cancelled and IsStarted is reset, so they start afresh after the countdown.
    /// </summary>
    public void ResumeDriveSession()
    {
        Coins -= 250;
        CoinText.text = Coins.ToString();
        TotalCoinsText.text = Coins.ToString();
        PlayerPrefs.SetInt(SharedData.COIN_KEY,Coins);
        PlayerPrefs.Save();

        PlayOutAnimation();
        // Among the cancelled calls is the green-light timer; the next LetTheGameBegins rolls a
        // new 30 to 39 second delay for it.
        CancelInvoke();
        IsStarted = false;
        //clear scene
        foreach(Transform child in SpawnedParent.transform){
            if (child.name.Contains("CoinSet")) {
                continue;
            }
            Destroy(child.gameObject);
        }
        Invoke("RevivePlayer",1f);
    }

    /// <summary>
    /// Reapplies the selected colour to the selected car model and activates it before the
    /// countdown starts.
    /// </summary>
    void RevivePlayer(){
        SoundManager.Instance.PlayTapSound();
        if(CarColors.Instance){
            PlayerController.Instance.PlayerCarsMaterials[CarColors.Instance.SelectedCar].color = CarColors.Instance.CarColorsArray[CarColors.Instance.SelectedCarColor];
            PlayerController.Instance.PlayerCars[CarColors.Instance.SelectedCar].SetActive(true);
        }
        GameEndScreen.SetActive(false);
        ShowCounterScreen();
    }

    public void EndDriveSession()
    {
        SoundManager.Instance.PlayTapSound();

        // The out animation plays first, and after 1 s the panel animates back in together with
        // the game-over screen.
        PlayOutAnimation();
        Invoke("PlayInAnimation",1f);
        Invoke ("ActivateGameOverScreen",1f);
    }
    void ActivateGameOverScreen(){
        GameOverScreen.SetActive(true);
    }

    /// <summary>
    /// Each cycle spawns one vehicle now and two more later; the int Random.Range(2, 3) always
    /// returns 2 and (5, 6) always returns 5. The cycle delay uses integer division, for example
    /// 200/60 gives 3 s and 200/110 gives 1 s. Cycles therefore overlap when the delay is under 5
    /// s.
    /// </summary>
    public void SpawnRoadVehicles()
    {
        if (IsGameOver) { return; }

        SpawnTheVehicleActual();
        Invoke("SpawnTheVehicleActual", Random.Range(2, 3));
        Invoke("SpawnTheVehicleActual", Random.Range(5,6));
        VehicleSpawnDelay = 200/ PlayerController.Instance.CarVelocity;
        if (VehicleSpawnDelay < 1f) { VehicleSpawnDelay = 1f; }
        Invoke("SpawnRoadVehicles", VehicleSpawnDelay);
    }
    private void SpawnTheVehicleActual() {
        // No vehicle appears while the car is below MininumSpeed.
        if (PlayerController.Instance.CarVelocity >= MininumSpeed) {
            int randomIndex = Random.Range(0, Vehicles.Length);
            GameObject vehicleObject = Instantiate(Vehicles[randomIndex]);
            vehicleObject.SetActive(true);
        }
    }

    public void BreakPedalDown(){
       DriveStatus = "Break";
    }
    public void BreakPedalUp(){
        // Releasing either pedal clears the status, which re-enables the idle slowdown in
        // ControlDriveSpeed.
        DriveStatus = string.Empty;
    }

    /// <summary>
    /// Besides playing the horn, this switches on the lights of the selected car while the button
    /// is held.
    /// </summary>
    public void HornButtonDown(){
        PlayerController.Instance.CarHornAudioSource.enabled = true;
        PlayerController.Instance.CarHornAudioSource.Play();
        if(CarColors.Instance){
            PlayerController.Instance.PlayerCarsLights[CarColors.Instance.SelectedCar].SetActive(true);
        }
    }

    public void HornButtonUp(){
        if(CarColors.Instance){
            PlayerController.Instance.PlayerCarsLights[CarColors.Instance.SelectedCar].SetActive(false);
        }
        PlayerController.Instance.CarHornAudioSource.enabled = false;
        PlayerController.Instance.CarHornAudioSource.Stop();
    }

    public void AcceleratorPedalDown(){
        DriveStatus = "Accelerator";
    }
    public void AcceleratorPedalUp(){
        DriveStatus = string.Empty;
    }

    /// <summary>
    /// Setting timeScale to 0 also halts every pending Invoke, because Invoke runs on scaled time,
    /// so score and spawning freeze. The saved speed and position are picked up by LetTheGameBegins
    /// after the resume countdown.
    /// </summary>
    public void OnClickPauseButton()
    {
        SoundManager.Instance.PlayTapSound();
        OldSpeed = PlayerController.Instance.CarVelocity;
        PauseTimeX = PlayerController.Instance.PositionClamp.x;
        Time.timeScale = 0;

        PlayerController.Instance.CarDriveAudioSource.enabled = false;
        PauseScreen.SetActive(true);
    }

    public void OnClickReloadButton()
    {
        SoundManager.Instance.PlayTapSound();
        // timeScale is reset first because it carries over into the next scene.
        Time.timeScale = 1f;

        // The current scene name is passed to the loading scene, which reopens the same level.
        LoadingScreen.SceneName = SceneManager.GetActiveScene().name;
        OpenLoadingScene();
    }

    public void OnClickResumeButton()
    {
        SoundManager.Instance.PlayTapSound();

        Time.timeScale = 1f;
        PauseScreen.SetActive(false);
        ShowCounterScreen ();
    }

    void OpenLoadingScene()
    {
        SceneManager.LoadScene("LoadingScreen");
    }
    public void OnClickHomeButton()
    {
        SoundManager.Instance.PlayTapSound();
        Time.timeScale = 1f;

        LoadingScreen.SceneName = "MainMenu";
        OpenLoadingScene();
    }

    public void GoToCarSelectionScreen()
    {
        SoundManager.Instance.PlayTapSound();

        Time.timeScale = 1f;

        LoadingScreen.SceneName = "CarSelection";
        OpenLoadingScene();
    }
    void HideAllScreen(){
        GameOverScreen.SetActive(false);
        LifeScreen.SetActive(false);
    }
    void PlayInAnimation()
    {
        GameEndScreen.SetActive(true);
        HideAllScreen();
        StopAllAnimation();
        GameOverAnimator.SetBool("MenuIn", true);
    }

    void PlayOutAnimation()
    {
        StopAllAnimation();
        EmptyMask.SetActive(false);
        GameOverAnimator.SetBool("MenuOut", true);
    }

    /// <summary>
    /// Runs the out animation, then deactivates the game-over screen 1 s later.
    /// </summary>
    void HideGameOverScreen()
    {
        StopAllAnimation();
        GameOverAnimator.SetBool("MenuOut", true);
        Invoke("HideGameOverScreen_Delayed", 1f);
    }

    void HideGameOverScreen_Delayed()
    {
        GameOverScreen.SetActive(false);
    }

    /// <summary>
    /// Clears both animator flags so that only the one set afterwards is true.
    /// </summary>
    void StopAllAnimation()
    {
        GameOverAnimator.SetBool("MenuIn", false);
        GameOverAnimator.SetBool("MenuOut", false);
    }
    /// <summary>
    /// Backgrounding the app pauses the game, but only before a crash and when no pause, countdown
    /// or game-over screen is already showing.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!IsGameOver && !PauseScreen.activeSelf && !CounterScreen.activeSelf && !GameOverScreen.activeSelf && pauseStatus)
        {
            OnClickPauseButton();
        }
    }

    /// <summary>
    /// Back button: during play it pauses, on the pause screen it resumes, and on game over it goes
    /// to car selection. During the countdown, and from a crash until game over shows, it does
    /// nothing.
    /// </summary>
    public void OnClickBackButton()
    {
        if (!IsGameOver && !PauseScreen.activeSelf && !CounterScreen.activeSelf && !GameOverScreen.activeSelf)
        {
            OnClickPauseButton();
        }
        else if (PauseScreen.activeSelf && !CounterScreen.activeSelf && !GameOverScreen.activeSelf)
        {
            OnClickResumeButton();
        }
        else if (!PauseScreen.activeSelf && !CounterScreen.activeSelf && GameOverScreen.activeSelf)
        {
            GoToCarSelectionScreen();
        }
    }

    /// <summary>
    /// Puts the green light 100 units ahead of the player at a fixed height of 0.42.
    /// </summary>
    public void SpawnGreenLight()
    {
        GameObject greenLightObject = Instantiate(GreenLight);
        greenLightObject.name = "GreenLight";
        Vector3 localPos = PlayerObject.transform.localPosition;
        localPos.y = 0.42f;
        localPos.z += 100f;
        greenLightObject.transform.localPosition = localPos;
        greenLightObject.SetActive(true);
    }

    /// <summary>
    /// The fireworks are parented to the player, 10 units ahead. The trophy count is saved, the
    /// next green light is scheduled 30 s later, and the flower effect removes itself after 3 s.
    /// </summary>
    public void OnTrophyCollected(){
        PlayerController.Instance.FireworkAudioSource.Play();
        GameObject fireworksObject = Instantiate(FireworksParticle);
        fireworksObject.transform.parent = PlayerObject.transform;
            Vector3 fwPosition = Vector3.zero;
            fwPosition.z = 10f;
        fireworksObject.transform.localPosition = fwPosition;
        fireworksObject.SetActive(true);

        UpdateTrophyCounter();
        Invoke("SpawnGreenLight",30f);


        GameObject flowerObject = Instantiate(FlowerParticle);
        flowerObject.transform.parent = FlowerParticlePosition.transform;
        flowerObject.transform.localPosition = Vector3.zero;
        flowerObject.SetActive(true);
        Destroy(flowerObject,3f);
    }

    /// <summary>
    /// GetTrophyData now finds the key, so here it only re-reads the saved value and refreshes the
    /// label.
    /// </summary>
    void UpdateTrophyCounter(){
        TrophyCounter +=1;
        PlayerPrefs.SetInt(SharedData.TROPHY_KEY,TrophyCounter);
        PlayerPrefs.Save();
        GetTrophyData();
    }
}
