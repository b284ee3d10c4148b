/*
 * Runs the race HUD and the end-of-race overlay for one track scene. Awake finds the UI children
 * by their hierarchy names. It also gets the vehicle from GameTrack and the audio sources under
 * the object tagged "AsynchroneLogic", then sets the pause-screen volume controls from GameMusic.
 * Each frame, Update redraws the timer and the battery and speed bars. Once the vehicle has ended
 * and slowed below 5 km/h, Update starts the fade-in coroutine and fills in coins, distance, time
 * and the ending reason. The public methods are UI handlers: they forward input to the vehicle,
 * pause by shrinking Time.timeScale, change and save volumes, and reload or leave the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TrackUI : MonoBehaviour
{

    VehicleMovement2D vehicle;
    TrackLogic logic;

    GameObject blackScreen;
    GameObject endingScreen;
    GameObject endingAccept;

    RectTransform batteryBar;
    RectTransform speedBar;
    Text coins;
    Text meters;
    Text time;
    Text circumstance;
    Text timer;

    /// <summary>
    /// X position of the object tagged "Start". Update subtracts it from the vehicle's x to get the
    /// distance shown on the ending screen.
    /// </summary>
    float initialVehiclePosition;
    bool endingScreenActive;
    /// <summary>
    /// Set by ToGarage so that repeated presses during the fade start only one scene change.
    /// </summary>
    bool sceneChange;

    /// <summary>
    /// Public but hidden in the inspector. It grows by the scaled Time.deltaTime until the vehicle
    /// ends, so it barely advances while timeScale is near zero.
    /// </summary>
    [HideInInspector]
    public float elapsedTime;

    UnityAdsIntegration ads;

    AudioSource music;
    AudioSource sound;

    void Awake()
    {
        // Read from a static field, so GameTrack.trackVehicle must already be assigned when this
        // Awake runs.
        vehicle = GameTrack.trackVehicle;
        logic = GameObject.FindGameObjectWithTag("Logic").GetComponent<TrackLogic>();

        // Every lookup below depends on exact child names. If a child is renamed, FindChild
        // returns null and the chained call throws.
        blackScreen = transform.FindChild("Black Screen").gameObject;
        endingScreen = blackScreen.transform.FindChild("Ending Screen").gameObject;
        endingAccept = endingScreen.transform.FindChild("Accept").gameObject;
        timer = transform.FindChild("Time").GetComponent<Text>();
        batteryBar = transform.FindChild("Battery").FindChild("BatteryMask").FindChild("Bar").GetComponent<RectTransform>();
        speedBar = transform.FindChild("Battery").FindChild("SpeedMask").FindChild("Bar").GetComponent<RectTransform>();
        coins = blackScreen.transform.FindChild("Ending Screen").FindChild("Coins").GetComponent<Text>();
        meters = blackScreen.transform.FindChild("Ending Screen").FindChild("Meters").GetComponent<Text>();
        time = blackScreen.transform.FindChild("Ending Screen").FindChild("Time").GetComponent<Text>();
        circumstance = blackScreen.transform.FindChild("Circumstance").GetComponent<Text>();

        // Story stages hide the timer text; Update only rewrites it on Challenge stages.
        if (GameFlow.stageType == GameFlow.StageType.Story)
            timer.text = string.Empty;

        initialVehiclePosition = GameObject.FindGameObjectWithTag("Start").transform.position.x;

        transform.FindChild("Pause Screen").gameObject.SetActive(false);

        endingScreenActive = false;
        elapsedTime = 0f;

        // Only some scenes have a tutorial screen. While tutorialRace is 0 it is shown and time is
        // nearly frozen until CloseTutorial restores it.
        if(transform.FindChild("TutorialScreen") != null)
        {
            if(GameGlobals.tutorialRace == 0)
            {
                transform.FindChild("TutorialScreen").gameObject.SetActive(true);
                Time.timeScale = 0.0001f;
            }
            else
            {
                transform.FindChild("TutorialScreen").gameObject.SetActive(false);
            }
        }

        ads = GameObject.FindGameObjectWithTag("AsynchroneLogic").GetComponent<UnityAdsIntegration>();
        music = GameObject.FindGameObjectWithTag("AsynchroneLogic").transform.FindChild("Music").GetComponent<AudioSource>();
        sound = GameObject.FindGameObjectWithTag("AsynchroneLogic").transform.FindChild("Sound").GetComponent<AudioSource>();

        // The sliders start from the stored volumes, and each mute icon shows only when its volume
        // is exactly 0.
        transform.FindChild("Pause Screen").FindChild("Options").FindChild("Sound Bar").GetComponent<Scrollbar>().value = GameMusic.soundVolume;
        transform.FindChild("Pause Screen").FindChild("Options").FindChild("Music Bar").GetComponent<Scrollbar>().value = GameMusic.musicVolume;

        if (GameMusic.soundVolume == 0)
            transform.FindChild("Pause Screen").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(true);
        else
            transform.FindChild("Pause Screen").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(false);

        if (GameMusic.musicVolume == 0)
            transform.FindChild("Pause Screen").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(true);
        else
            transform.FindChild("Pause Screen").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(false);

    }

    void Start()
    {
        // The overlay stays hidden until the race ends. Update later uses its activeSelf as the
        // sign that the ending sequence has already started.
        blackScreen.SetActive(false);
    }

    void Update()
    {
        if (GameFlow.stageType == GameFlow.StageType.Challenge)
        {
            // Minutes and seconds, both floored. For example, 125.7 s gives "02 : 05".
            timer.text = Mathf.Floor(elapsedTime / 60).ToString("00") + " : " + Mathf.Floor(elapsedTime % 60).ToString("00");
        }

        // Width is the battery fraction times 300, so 40 of 80 gives 150 px. Speed is converted by
        // 3.6 (m/s to km/h) and divided by maxSpeed: 10 m/s with maxSpeed 72 gives 36/72·150 = 75
        // px.
        batteryBar.sizeDelta = new Vector2(vehicle.batteryLeft / vehicle.totalBattery * 300f, 30f);
        speedBar.sizeDelta = new Vector2(vehicle.GetComponent<Rigidbody2D>().velocity.magnitude * 3.6f / vehicle.maxSpeed * 150f, 15f);

        // After the vehicle ends, elapsedTime stops growing, so the time shown is frozen at that
        // moment.
        if (vehicle.isEnded == true)
        {
            // Waits until the vehicle has almost stopped. From then on the texts below are
            // rewritten every frame, not just once.
            if (Mathf.Abs(vehicle.currentSpeedInKmph) < 5f && endingScreenActive == false)
            {
                // Because the overlay becomes active here, this branch and the coroutine run only
                // on the first qualifying frame.
                if(blackScreen.activeSelf == false)
                {
                    StartCoroutine(InitEndingScreen());

                    blackScreen.SetActive(true);
                }

                // This only changes the display. With doubleCoins, 12 coins shows "24(x2)", but
                // coinsCollected is doubled later, in AcceptEndingScreen.
                if (GameGlobals.doubleCoins == false)
                    coins.text = vehicle.coinsCollected.ToString("");
                else
                    coins.text = (vehicle.coinsCollected * 2).ToString("") + "(x2)";

                // Floored distance from the start marker. For example, a vehicle at x 412.8 with
                // the start at 2 shows "410MTS".
                meters.text = Mathf.Floor(vehicle.transform.position.x - initialVehiclePosition) + "MTS";
                time.text = Mathf.Floor(elapsedTime / 60).ToString("00") + " : " + Mathf.Floor(elapsedTime % 60).ToString("00");

                // Ending types not listed here leave the circumstance text as it was.
                switch (vehicle.endingType)
                {
                    case VehicleMovement2D.EndingType.Completed:
                        circumstance.text = "Track Finished";
                        break;
                    case VehicleMovement2D.EndingType.EmptyBattery:
                        circumstance.text = "Out Of Battery";
                        break;
                    case VehicleMovement2D.EndingType.Stuck:
                        circumstance.text = "Vehicle Stopped";
                        break;
                }
            }
        }
        else
            elapsedTime += Time.deltaTime;
    }

    /// <summary>
    /// Sets tutorialRace to 1 and saves the globals so the tutorial is skipped on later races, then
    /// resumes normal time.
    /// </summary>
    public void CloseTutorial()
    {
        transform.FindChild("TutorialScreen").gameObject.SetActive(false);
        GameGlobals.tutorialRace = 1;
        Time.timeScale = 1f;
        GameSerializer.SaveGlobals();
    }

    /// <summary>
    /// Doubles coinsCollected right after starting the advertisement and hides the x2 button so it
    /// cannot be used twice.
    /// </summary>
    public void LaunchAdd()
    {
        ads.LaunchAdvertisement();
        vehicle.coinsCollected *= 2;
        blackScreen.transform.FindChild("Ending Screen").FindChild("x2").gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies doubleCoins once and clears the flag. Combined with LaunchAdd, 10 coins become 40.
    /// endScreenAccept is left for the vehicle to act on.
    /// </summary>
    public void AcceptEndingScreen()
    {
        if (GameGlobals.doubleCoins ==  true)
        {
            vehicle.coinsCollected *= 2;
            GameGlobals.doubleCoins = false;
        }

        vehicle.endScreenAccept = true;
        GameMusic.musicPlaying = false;
    }

    /// <summary>
    /// 0 hides the medal and 1–3 show bronze, silver or gold. Any other value leaves the medal as
    /// it was.
    /// </summary>
    public void CheckNewMedal(int medalNumber)
    {
        GameObject medalImage = blackScreen.transform.FindChild("Medals").gameObject;

        switch (medalNumber)
        {
            case 0:
                medalImage.SetActive(false);
                break;
            case 1:
                medalImage.SetActive(true);
                Texture2D tex = Resources.Load("UI/Generic/MedalBronze") as Texture2D;
                // The sprite covers the whole loaded texture, with its pivot at the bottom-left
                // corner because of Vector2.zero.
                medalImage.GetComponent<Image>().overrideSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                break;
            case 2:
                medalImage.SetActive(true);
                tex = Resources.Load("UI/Generic/MedalSilver") as Texture2D;
                medalImage.GetComponent<Image>().overrideSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                break;
            case 3:
                medalImage.SetActive(true);
                tex = Resources.Load("UI/Generic/MedalGold") as Texture2D;
                medalImage.GetComponent<Image>().overrideSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero); 
                break;
        }
    }

    /// <summary>
    /// Acceleration, Brake and ReleaseInputs are button handlers that only forward to the vehicle.
    /// </summary>
    public void Acceleration()
    {
        vehicle.InitAcceleration();
    }

    public void Brake()
    {
        vehicle.InitBrake();
    }

    public void ReleaseInputs()
    {
        vehicle.ReleaseInputs();
    }

    /// <summary>
    /// Pauses by making timeScale nearly zero, which also stalls elapsedTime and the ending fades.
    /// </summary>
    public void OpenOptions()
    {
       transform.FindChild("Pause Screen").gameObject.SetActive(true);
       Time.timeScale = 0.00001f;
    }

    /// <summary>
    /// Plays the "Ok" clip through the shared sound source before restoring normal time.
    /// </summary>
    public void CloseOptions()
    {
        transform.FindChild("Pause Screen").gameObject.SetActive(false);

        sound.clip = Resources.Load("Audio/FX/Ok") as AudioClip;
        sound.Play();

        Time.timeScale = 1f;
    }

    /// <summary>
    /// "Sound" also applies the zero volume to the live sound source. "Music" changes only the
    /// stored value, slider and icon. Any other type just saves.
    /// </summary>
    public void Mute(string type)
    {
        if (type == "Sound")
        {
            GameMusic.soundVolume = 0;
            transform.FindChild("Pause Screen").FindChild("Options").FindChild("Sound Bar").GetComponent<Scrollbar>().value = 0;
            sound.volume = GameMusic.soundVolume;
            transform.FindChild("Pause Screen").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(true);
        }
        else if (type == "Music")
        {
            transform.FindChild("Pause Screen").FindChild("Options").FindChild("Music Bar").GetComponent<Scrollbar>().value = 0;
            GameMusic.musicVolume = 0;
            transform.FindChild("Pause Screen").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(true);
        }

        GameSerializer.SaveGameMusic();
    }

    /// <summary>
    /// Copies the slider value into GameMusic, applies it to the matching live source and updates
    /// the mute icon. It saves on every call, so dragging a slider saves many times.
    /// </summary>
    public void MusicScroll(string type)
    {
        if (type == "Sound")
        {
            GameMusic.soundVolume = transform.FindChild("Pause Screen").FindChild("Options").FindChild("Sound Bar").GetComponent<Scrollbar>().value;
            sound.volume = GameMusic.soundVolume;

            if (GameMusic.soundVolume == 0)
                transform.FindChild("Pause Screen").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(true);
            else
                transform.FindChild("Pause Screen").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(false);
        }
        else if (type == "Music")
        {
            GameMusic.musicVolume = transform.FindChild("Pause Screen").FindChild("Options").FindChild("Music Bar").GetComponent<Scrollbar>().value;
            music.volume = GameMusic.musicVolume;

            if (GameMusic.musicVolume == 0)
                transform.FindChild("Pause Screen").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(true);
            else
                transform.FindChild("Pause Screen").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(false);
        }

        GameSerializer.SaveGameMusic();
    }

    /// <summary>
    /// Reloads the current scene. timeScale is reset because it carries across scene loads and the
    /// pause or tutorial may have left it near zero.
    /// </summary>
    public void ResetStage()
    {
        Application.LoadLevel(Application.loadedLevel);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Saves the globals before the 0.5 s fade to the garage scene. Normal time is restored so the
    /// fade is not stalled by a pause.
    /// </summary>
    public void ToGarage()
    {
        if (sceneChange == false)
        {
            GameSerializer.SaveGlobals();
            SceneManager.EndSceneWithFade("UIGarage", 0.5f);
            sceneChange = true;
            Time.timeScale = 1f;
            GameMusic.musicPlaying = false;
        }
    }

    /// <summary>
    /// First sets every element to fully transparent, keeping the text RGB. It then fades the
    /// overlay to 0.6 alpha at 0.5 per second (about 1.2 s), then fades everything else at the same
    /// rate.
    /// </summary>
    IEnumerator InitEndingScreen()
    {
        Image coinsImage = blackScreen.transform.FindChild("Ending Screen").FindChild("Coins Image").GetComponent<Image>();
        Image coinsImageCoin = blackScreen.transform.FindChild("Ending Screen").FindChild("Coins Image").FindChild("Image").GetComponent<Image>();
        Image metersImage = blackScreen.transform.FindChild("Ending Screen").FindChild("Meters Image").GetComponent<Image>();
        Image timeImage = blackScreen.transform.FindChild("Ending Screen").FindChild("Time Image").GetComponent<Image>();

        blackScreen.SetActive(true);

        blackScreen.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        endingScreen.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        endingAccept.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);

        coinsImage.color = new Color(1f, 1f, 1f, 0f);
        coinsImageCoin.color = new Color(1f, 1f, 1f, 0f);
        metersImage.color = new Color(1f, 1f, 1f, 0f);
        timeImage.color = new Color(1f, 1f, 1f, 0f);

        coins.color = new Color(coins.color.r, coins.color.g, coins.color.b, 0f);
        meters.color = new Color(meters.color.r, meters.color.g, meters.color.b, 0f);
        time.color = new Color(time.color.r, time.color.g, time.color.b, 0f);
        circumstance.color = new Color(circumstance.color.r, circumstance.color.g, circumstance.color.b, 0f);

        while (blackScreen.GetComponent<Image>().color.a < 0.6f)
        {
            blackScreen.GetComponent<Image>().color = new Color(0f, 0f, 0f, blackScreen.GetComponent<Image>().color.a + Time.deltaTime / 2f);
            yield return null;
        }

        // The loop stops on the coins text alpha, and every element starts at 0 and rises by the
        // same step, so all of them reach about 0.95 together after roughly 1.9 s.
        while (coins.color.a < 0.95f)
        {
            endingScreen.GetComponent<Image>().color += new Color(0f, 0f, 0f, Time.deltaTime / 2f);
            endingAccept.GetComponent<Image>().color += new Color(0f, 0f, 0f, Time.deltaTime / 2f);

            coinsImage.color += new Color(0f, 0f, 0f, Time.deltaTime / 2f);
            coinsImageCoin.color += new Color(0f, 0f, 0f, Time.deltaTime / 2f);
            metersImage.color += new Color(0f, 0f, 0f, Time.deltaTime / 2f);
            timeImage.color += new Color(0f, 0f, 0f, Time.deltaTime / 2f);

            coins.color += new Color(0f, 0f, 0f, Time.deltaTime / 2f);
            meters.color += new Color(0f, 0f, 0f, Time.deltaTime / 2f);
            time.color += new Color(0f, 0f, 0f, Time.deltaTime / 2f);
            circumstance.color += new Color(0f, 0f, 0f, Time.deltaTime / 2f);
            yield return null;
        }
    }
}
