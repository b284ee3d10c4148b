using UnityEngine;
using UnityEngine.UI;

public class GarageUI : MonoBehaviour 
{
    public enum CurrentScreen { Main, Vehicle, Options };
    public CurrentScreen screen;

    private RectTransform coins;
    private Text coinsText;
    private GameObject selectedVehicle;
    private GameObject leftArrow, rightArrow;
    private Transform vehicleTransform;
    private RectTransform vehicle;
    private RectTransform vehicleComponents;
    

    public int selectedVehicleNumber;
    private int objectiveVehicleNumber;
    private int coinsBought;
    private int coinsPackSelected;

    private bool sceneChange;

    private UnityAdsIntegration ads;
    private UnityIAPIntegration IAP;

    private bool stopCoroutines;


    //Stats Panel
    private RectTransform distortion1;
    private RectTransform distortion2;

    //Component Upgrade
    private int selectedComponent;

    private AudioSource sound;

    private void Awake()
    {
        //Main window
        coins = transform.FindChild("Coins Panel").GetComponent<RectTransform>();
        coinsText = coins.transform.FindChild("Text").GetComponent<Text>();

        //Vehicle window
        vehicleTransform = transform.FindChild("Vehicle").transform;
        leftArrow = transform.FindChild("Left Arrow").gameObject;
        rightArrow = transform.FindChild("Right Arrow").gameObject;
        vehicle = transform.FindChild("Vehicle").GetComponent<RectTransform>();
        vehicleComponents = vehicleTransform.FindChild("Components").GetComponent<RectTransform>();

        //Close the panel at the beginning
        transform.FindChild("Black Panel").gameObject.SetActive(false);
        transform.FindChild("Black Panel").FindChild("Lock").gameObject.SetActive(false);
        transform.FindChild("Black Panel").FindChild("Options").gameObject.SetActive(false);
        transform.FindChild("Black Panel").FindChild("Purchases").gameObject.SetActive(false);
		transform.FindChild("Black Panel").FindChild("PlayVideo").gameObject.SetActive(false);

        //Vehicle Components Upgrade window
        transform.FindChild("Black Panel").transform.FindChild("Components Upgrade Panel").gameObject.SetActive(false);


        //Tutorial screens
        if (GameGlobals.tutorialGarage == 0)
        {
            transform.FindChild("TutorialScreen1").gameObject.SetActive(true);
            transform.FindChild("TutorialScreen2").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("TutorialScreen1").gameObject.SetActive(false);

            if (GameGlobals.tutorialUpgradeVehicle == 0)
            {
                transform.FindChild("TutorialScreen2").gameObject.SetActive(true);
            }
            else
            {
                transform.FindChild("TutorialScreen2").gameObject.SetActive(false);
            }
        }

        ads = GameObject.FindGameObjectWithTag("AsynchroneLogic").GetComponent<UnityAdsIntegration>();
        IAP = GameObject.FindGameObjectWithTag("AsynchroneLogic").GetComponent<UnityIAPIntegration>();
        stopCoroutines = false;

        selectedVehicle = Resources.Load("Vehicles/Prefabs/Vehicle" + GameSerializer.LoadSelectedVehicle()) as GameObject;
        selectedVehicleNumber = selectedVehicle.GetComponent<VehicleMovement2D>().vehicleNumber;
        objectiveVehicleNumber = selectedVehicleNumber;

        //Stats Panel
        distortion1 = transform.FindChild("Stats Panel").FindChild("Stats Panel Distortion Mask").FindChild("Stats Panel Distortion1").GetComponent<RectTransform>();
        distortion2 = transform.FindChild("Stats Panel").FindChild("Stats Panel Distortion Mask").FindChild("Stats Panel Distortion2").GetComponent<RectTransform>();

    	sound = GameObject.FindGameObjectWithTag("AsynchroneLogic").transform.FindChild("Sound").GetComponent<AudioSource>();

		//Options
		//Set the toggles
		transform.FindChild("Black Panel").FindChild("Options").FindChild("Sound Bar").GetComponent<Scrollbar>().value = GameMusic.soundVolume;
		transform.FindChild("Black Panel").FindChild("Options").FindChild("Music Bar").GetComponent<Scrollbar>().value = GameMusic.musicVolume;
		
		// The mute icons start in step with the saved volumes, where 0 counts as muted.
		if(GameMusic.soundVolume == 0)
		{
			transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(true);
		}
		else
		{
			transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(false);
		}
		if(GameMusic.musicVolume == 0)
		{
			transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(true);
		}
		else
		{
			transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(false);
		}
    }

    private void Start()
    {
        string name = selectedVehicle.GetComponent<VehicleMovement2D>().displayedName;

        //Instantiate all the components Once
        Resources.Load<Battery>("Scriptable/Battery/" + name + "Battery").Init(name);
        Resources.Load<Engine>("Scriptable/Engine/" + name + "Engine").Init(name);
        Resources.Load<Transmission>("Scriptable/Transmission/" + name + "Transmission").Init(name);
        Resources.Load<WeightRedist>("Scriptable/WeightRedist/" + name + "WeightRedist").Init(name);
        Resources.Load<Wheels>("Scriptable/Wheels/" + name + "Wheels").Init(name);
        Resources.Load<Wings>("Scriptable/Wings/" + name + "Wings").Init(name);


        AdaptComponents();

        //Select the vehicle
        SelectVehicle(0);
        SetVehicleAttributes();

        //CALCULATE THE MEDAL COUNT
        int bronzeCount = 0;
        int silverCount = 0;
        int goldCount = 0;
        // Medal values are cumulative. A 3 (gold) also counts as silver and bronze, and a 2 also
        // counts as bronze. For example, values {3,2,1,0} give gold 1, silver 2, bronze 3. Any
        // other value counts for nothing.
        for (int i = 0; i < GameGlobals.challengeMedals.Length; i++)
        {
            if (GameGlobals.challengeMedals[i] == 3)
            {
                bronzeCount++;
                silverCount++;
                goldCount++;
            }
            else if (GameGlobals.challengeMedals[i] == 2)
            {
                bronzeCount++;
                silverCount++;
            }
            else if (GameGlobals.challengeMedals[i] == 1)
            {
                bronzeCount++;
            }
        }

        Transform medals = transform.FindChild("Medals");
        medals.FindChild("Gold").FindChild("Number").GetComponent<Text>().text = goldCount.ToString();
        medals.FindChild("Silver").FindChild("Number").GetComponent<Text>().text = silverCount.ToString();
        medals.FindChild("Bronze").FindChild("Number").GetComponent<Text>().text = bronzeCount.ToString();

		//Event
		if(GameEventsPool.IsEventPending()){
			OpenEventsPannel();
		}
		else
		{
			transform.FindChild("Black Panel").FindChild("Events Pannel").gameObject.SetActive(false);
		}
    }

    private void FixedUpdate()
    {
        //Update the money panel
        coinsText.text = GameGlobals.coins.ToString();

        //Stats Panel
        distortion1.localPosition -= new Vector3(0, 1, 0) * 30 * Time.fixedDeltaTime;
        distortion2.localPosition -= new Vector3(0, 1, 0) * 30 * Time.fixedDeltaTime;
        // Leapfrog: whichever strip passes -190 is moved 190 above the other, so together they
        // tile without a gap. For example, if strip 2 is at 0 when strip 1 hits -190, strip 1
        // jumps to 190.
        if (distortion1.localPosition.y <= -190)
        {
            distortion1.localPosition = new Vector3(0, distortion2.localPosition.y + 190, 0);
        }
        else if (distortion2.localPosition.y <= -190)
        {
            distortion2.localPosition = new Vector3(0, distortion1.localPosition.y + 190, 0);
        }

        UpdateVehicleStatus();
    }

    private void Update()
    {
#if UNITY_EDITOR
        //DEBUG
        //Money cheat
        if (Input.GetKeyDown(KeyCode.C))
        {
            GameGlobals.coins = 1000000;
        }
        //Vehicle components
        if (Input.GetKeyDown(KeyCode.M))
        {
            string name = selectedVehicle.GetComponent<VehicleMovement2D>().displayedName;
            Battery battery = Resources.Load("Scriptable/Battery/" + name + "Battery") as Battery;
            Engine engine = Resources.Load("Scriptable/Engine/" + name + "Engine") as Engine;
            Transmission transmission = Resources.Load("Scriptable/Transmission/" + name + "Transmission") as Transmission;
            WeightRedist weightRedist = Resources.Load("Scriptable/WeightRedist/" + name + "WeightRedist") as WeightRedist;
            Wheels wheels = Resources.Load("Scriptable/Wheels/" + name + "Wheels") as Wheels;
            Wings wings = Resources.Load("Scriptable/Wings/" + name + "Wings") as Wings;

            for(int i = 0; i < 10; ++i)
            {
                battery.IncreaseLevel(name);
                engine.IncreaseLevel(name);
                transmission.IncreaseLevel(name);
                weightRedist.IncreaseLevel(name);
                wheels.IncreaseLevel(name);
                wings.IncreaseLevel(name);
            }
            AdaptComponents();
        }
        //Unlock all
        if (Input.GetKeyDown(KeyCode.U))
        {
            for (int i = 0; i < 8; ++i)
            {
                GameGlobals.unlockedTrack[i] = 1;
                GameGlobals.unlockedTrackChallenge[i] = 1;
                GameGlobals.unlockedVehicle[i] = 1;
                GameGlobals.challengeRecords[i] = 1;
                GameGlobals.challengeMedals[i] = 3;
            }
        }
#endif

        //Ads
        if (ads.IsAdReady())
        {
            transform.FindChild("Black Panel").FindChild("Purchases").FindChild("Video").FindChild("Lock").gameObject.SetActive(false);
            transform.FindChild("Black Panel").FindChild("Purchases").FindChild("Video").GetComponent<Button>().interactable = true;
        }
        else
        {
            transform.FindChild("Black Panel").FindChild("Purchases").FindChild("Video").FindChild("Lock").gameObject.SetActive(true);
            transform.FindChild("Black Panel").FindChild("Purchases").FindChild("Video").GetComponent<Button>().interactable = false;
        }
    }

	public void CloseBasicTutorial()
	{
		transform.FindChild("TutorialScreen1").gameObject.SetActive(false);
        GameGlobals.tutorialGarage = 1;
		GameSerializer.SaveGlobals();
	}

    public void CloseUpgradesTutorial()
    {
        transform.FindChild("TutorialScreen2").gameObject.SetActive(false);
        GameGlobals.tutorialUpgradeVehicle = 1;
        GameSerializer.SaveGlobals();
    }

    public void ResetTutorials()
    {
        GameGlobals.tutorialGarage = 0;
        GameGlobals.tutorialRace = 0;
        GameGlobals.tutorialTracks = 0;
        GameGlobals.tutorialUpgradeVehicle = 0;
        GameSerializer.SaveGlobals();
    }

	public void OpenEventsPannel()
	{
		GameObject eventsPannel = transform.FindChild("Black Panel").FindChild("Events Pannel").gameObject;
		
		transform.FindChild("Black Panel").gameObject.SetActive(true);
		eventsPannel.SetActive(true);

		// Always shows the first entry, which relies on EventRecieved advancing the pool.
		eventsPannel.transform.FindChild("Text").GetComponent<Text>().text = GameEventsPool.TextList[0];
		Texture2D text = GameEventsPool.TexturesList[0]; 
		eventsPannel.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Sprite.Create(text, new Rect(0, 0, text.width, text.height), Vector2.zero);
	}

	/// <summary>
	/// Marks the shown event as received, then shows the next pending one in the same panel. The
	/// Black Panel is hidden only when the queue is empty.
	/// </summary>
	public void CloseEventPannel()
	{
		GameObject eventsPannel = transform.FindChild("Black Panel").FindChild("Events Pannel").gameObject;

		GameEventsPool.EventRecieved();

		if(GameEventsPool.IsEventPending())
		{
			OpenEventsPannel();
		}
		else
		{
			eventsPannel.SetActive(false);
			transform.FindChild("Black Panel").gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Refreshes the cost labels and stat bars for the current vehicle. It reloads the component
    /// assets each time, so it reflects any level changes made since the last call.
    /// </summary>
    private void AdaptComponents()
    {
        string name = selectedVehicle.GetComponent<VehicleMovement2D>().displayedName;

        Battery battery = Resources.Load("Scriptable/Battery/" + name + "Battery") as Battery;
        Engine engine = Resources.Load("Scriptable/Engine/" + name + "Engine") as Engine;
        Transmission transmission = Resources.Load("Scriptable/Transmission/" + name + "Transmission") as Transmission;
        WeightRedist weightRedist = Resources.Load("Scriptable/WeightRedist/" + name + "WeightRedist") as WeightRedist;
        Wheels wheels = Resources.Load("Scriptable/Wheels/" + name + "Wheels") as Wheels;
        Wings wings = Resources.Load("Scriptable/Wings/" + name + "Wings") as Wings;

        //Set the cost of each upgrade in the component pannel
        Text component = transform.FindChild("Vehicle").FindChild("Components").FindChild("Battery").FindChild("Coins Bar").FindChild("Text").GetComponent<Text>();
        // A maxed component shows MAXED instead of a price. UpgradeComponent applies the same
        // level == maxLevel test to refuse opening the board.
        if (battery.level == battery.maxLevel)
        {
            component.text = "MAXED";
        }
        else
        {
            component.text = battery.cost.ToString();
        }

        component = transform.FindChild("Vehicle").FindChild("Components").FindChild("Engine").FindChild("Coins Bar").FindChild("Text").GetComponent<Text>();
        if (engine.level == engine.maxLevel)
        {
            component.text = "MAXED";
        }
        else
        {
            component.text = engine.cost.ToString();
        }

        component = transform.FindChild("Vehicle").FindChild("Components").FindChild("Transmission").FindChild("Coins Bar").FindChild("Text").GetComponent<Text>();
        if (transmission.level == transmission.maxLevel)
        {
            component.text = "MAXED";
        }
        else
        {
            component.text = transmission.cost.ToString();
        }

        component = transform.FindChild("Vehicle").FindChild("Components").FindChild("WeightRedist").FindChild("Coins Bar").FindChild("Text").GetComponent<Text>();
        if (weightRedist.level == weightRedist.maxLevel)
        {
            component.text = "MAXED";
        }
        else
        {
            component.text = weightRedist.cost.ToString();
        }

        component = transform.FindChild("Vehicle").FindChild("Components").FindChild("Wheels").FindChild("Coins Bar").FindChild("Text").GetComponent<Text>();
        if (wheels.level == wheels.maxLevel)
        {
            component.text = "MAXED";
        }
        else
        {
            component.text = wheels.cost.ToString();
        }

        component = transform.FindChild("Vehicle").FindChild("Components").FindChild("Wings").FindChild("Coins Bar").FindChild("Text").GetComponent<Text>();
        if (wings.level == wings.maxLevel)
        {
            component.text = "MAXED";
        }
        else
        {
            component.text = wings.cost.ToString();
        }




        //Set the components stats
        RectTransform batteryWhiteBar = transform.FindChild("Stats Panel").FindChild("Front Panel").FindChild("Battery White Bar").GetComponent<RectTransform>();
        RectTransform engineWhiteBar = transform.FindChild("Stats Panel").FindChild("Front Panel").FindChild("Engine White Bar").GetComponent<RectTransform>();
        RectTransform transmissionWhiteBar = transform.FindChild("Stats Panel").FindChild("Front Panel").FindChild("Transmission White Bar").GetComponent<RectTransform>();
        RectTransform weightRedistWhiteBar = transform.FindChild("Stats Panel").FindChild("Front Panel").FindChild("WeightRedist White Bar").GetComponent<RectTransform>();
        RectTransform wheelsWhiteBar = transform.FindChild("Stats Panel").FindChild("Front Panel").FindChild("Wheels White Bar").GetComponent<RectTransform>();
        RectTransform wingsWhiteBar = transform.FindChild("Stats Panel").FindChild("Front Panel").FindChild("Wings White Bar").GetComponent<RectTransform>();

        // The white bar width is maxBarSize scaled by level / maxLevel, so maxLevel must not be
        // zero. For example, maxBarSize 80 at level 2 of 4 gives 40.
        batteryWhiteBar.sizeDelta = new Vector2(battery.maxBarSize * battery.level / battery.maxLevel, 12.3f);
        engineWhiteBar.sizeDelta = new Vector2(engine.maxBarSize * engine.level / engine.maxLevel, 12.3f);
        transmissionWhiteBar.sizeDelta = new Vector2(transmission.maxBarSize * transmission.level / transmission.maxLevel, 12.3f);
        weightRedistWhiteBar.sizeDelta = new Vector2(weightRedist.maxBarSize * weightRedist.level / weightRedist.maxLevel, 12.3f);
        wheelsWhiteBar.sizeDelta = new Vector2(wheels.maxBarSize * wheels.level / wheels.maxLevel, 12.3f);
        wingsWhiteBar.sizeDelta = new Vector2(wings.maxBarSize * wings.level / wings.maxLevel, 12.3f);

        RectTransform batteryBlackBar = transform.FindChild("Stats Panel").FindChild("Front Panel").FindChild("Battery Black Bar").GetComponent<RectTransform>();
        RectTransform engineBlackBar = transform.FindChild("Stats Panel").FindChild("Front Panel").FindChild("Engine Black Bar").GetComponent<RectTransform>();
        RectTransform transmissionBlackBar = transform.FindChild("Stats Panel").FindChild("Front Panel").FindChild("Transmission Black Bar").GetComponent<RectTransform>();
        RectTransform weightRedistBlackBar = transform.FindChild("Stats Panel").FindChild("Front Panel").FindChild("WeightRedist Black Bar").GetComponent<RectTransform>();
        RectTransform wheelsBlackBar = transform.FindChild("Stats Panel").FindChild("Front Panel").FindChild("Wheels Black Bar").GetComponent<RectTransform>();
        RectTransform wingsBlackBar = transform.FindChild("Stats Panel").FindChild("Front Panel").FindChild("Wings Black Bar").GetComponent<RectTransform>();

        // The black bar fills the rest of a 100-unit track beyond maxBarSize. For example,
        // maxBarSize 80 leaves 20. Both bars use a fixed height of 12.3.
        batteryBlackBar.sizeDelta = new Vector2(100.0f - battery.maxBarSize, 12.3f);
        engineBlackBar.sizeDelta = new Vector2(100.0f - engine.maxBarSize, 12.3f);
        transmissionBlackBar.sizeDelta = new Vector2(100.0f - transmission.maxBarSize, 12.3f);
        weightRedistBlackBar.sizeDelta = new Vector2(100.0f - weightRedist.maxBarSize, 12.3f);
        wheelsBlackBar.sizeDelta = new Vector2(100.0f - wheels.maxBarSize, 12.3f);
        wingsBlackBar.sizeDelta = new Vector2(100.0f - wings.maxBarSize, 12.3f);
    }

    /// <summary>
    /// num 1..6 maps to battery, engine, transmission, weight redist, wheels and wings; any other
    /// value does nothing. The board opens only if the component is not maxed and coins cover its
    /// cost. The choice is kept in selectedComponent for SpawnComponentBoard and
    /// ComponentsBarAcceptDeny.
    /// </summary>
    public void UpgradeComponent(int num)
    {
        string name = selectedVehicle.GetComponent<VehicleMovement2D>().displayedName;
		selectedComponent = num;

		switch(selectedComponent)
		{
			case 1:
				Battery battery = Resources.Load("Scriptable/Battery/" + name + "Battery") as Battery;
				if (battery.level != battery.maxLevel && GameGlobals.coins >= battery.cost)
				{
					SpawnComponentBoard("Battery", "+ battery capacity", string.Empty, string.Empty);
				}
				break;
			case 2:
				Engine engine = Resources.Load("Scriptable/Engine/" + name + "Engine") as Engine;
				if (engine.level != engine.maxLevel && GameGlobals.coins >= engine.cost)
				{
					SpawnComponentBoard("Engine", "+ acceleration", "- battery consumption", string.Empty);
				}
				break;
			case 3:
				Transmission transmission = Resources.Load("Scriptable/Transmission/" + name + "Transmission") as Transmission;
				if (transmission.level != transmission.maxLevel && GameGlobals.coins >= transmission.cost)
				{
					SpawnComponentBoard("Transmission", "+ max speed", "+ acceleration", string.Empty);
				}
				break;
			case 4:
				WeightRedist weightRedist = Resources.Load("Scriptable/WeightRedist/" + name + "WeightRedist") as WeightRedist;
				if (weightRedist.level != weightRedist.maxLevel && GameGlobals.coins >= weightRedist.cost)
				{
					SpawnComponentBoard("Weight Redist", "+ balance", "+ suspension", string.Empty);
				}
				break;
			case 5:
				Wheels wheels = Resources.Load("Scriptable/Wheels/" + name + "Wheels") as Wheels;
				if (wheels.level != wheels.maxLevel && GameGlobals.coins >= wheels.cost)
				{
					SpawnComponentBoard("Wheels", "+ wheel grip", "+ speed mantain",string.Empty);
				}
				break;
			case 6:
				Wings wings = Resources.Load("Scriptable/Wings/" + name + "Wings") as Wings;
				if (wings.level != wings.maxLevel && GameGlobals.coins >= wings.cost)
				{
					SpawnComponentBoard("Wings", "- falling angle", "+ max glide speed", "+ glide speed mantain");
				}
				break;
			default:
				break;
		}
    }

    private void SpawnComponentBoard(string title, string prop1, string prop2, string prop3)
    {
        GameObject black = transform.FindChild("Black Panel").gameObject;
        RectTransform principal = black.transform.FindChild("Components Upgrade Panel").GetComponent<RectTransform>();

        black.SetActive(true);
        principal.gameObject.SetActive(true);

        principal.FindChild("Title").GetComponent<Text>().text = title;
        principal.FindChild("Property1").GetComponent<Text>().text = prop1;
        principal.FindChild("Property2").GetComponent<Text>().text = prop2;
        principal.FindChild("Property3").GetComponent<Text>().text = prop3;


        Texture2D image;
        switch(selectedComponent)
        {
            case 1:
                image = Resources.Load("UI/Garage/GarageBattery") as Texture2D;
                break;
            case 2:
                image = Resources.Load("UI/Garage/GarageEngine") as Texture2D;
                break;
            case 3:
                image = Resources.Load("UI/Garage/GarageTransmission") as Texture2D;
                break;
            case 4:
                image = Resources.Load("UI/Garage/GarageWeightRedist") as Texture2D;
                break;
            case 5:
                image = Resources.Load("UI/Garage/GarageWheels") as Texture2D;
                break;
            case 6:
                image = Resources.Load("UI/Garage/GarageWings") as Texture2D;
                break;
            default:
                // An unknown component falls back to the built-in white texture, so Sprite.Create
                // always gets a texture.
                image = Texture2D.whiteTexture;
                break;
        }

        principal.FindChild("Component").GetComponent<Image>().overrideSprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), Vector2.zero);
    }

    /// <summary>
    /// Acts on the selectedComponent stored by UpgradeComponent, so it must follow a board opened
    /// there. Both choices close the Black Panel and the board.
    /// </summary>
    public void ComponentsBarAcceptDeny(bool result)
    {
        GameObject black = transform.FindChild("Black Panel").gameObject;
        RectTransform principal = black.transform.FindChild("Components Upgrade Panel").GetComponent<RectTransform>();


        if(result)
        {
            string name = selectedVehicle.GetComponent<VehicleMovement2D>().displayedName;
            switch(selectedComponent)
            {
                case 1:
                    Battery battery = Resources.Load("Scriptable/Battery/" + name + "Battery") as Battery;
                    battery.IncreaseLevel(name);
                    break;
                case 2:
                    Engine engine = Resources.Load("Scriptable/Engine/" + name + "Engine") as Engine;
                    engine.IncreaseLevel(name);
                    break;
                case 3:
                    Transmission transmission = Resources.Load("Scriptable/Transmission/" + name + "Transmission") as Transmission;
                    transmission.IncreaseLevel(name);
                    break;
                case 4:
                    WeightRedist weightRedist = Resources.Load("Scriptable/WeightRedist/" + name + "WeightRedist") as WeightRedist;
                    weightRedist.IncreaseLevel(name);
                    break;
                case 5:
                    Wheels wheels = Resources.Load("Scriptable/Wheels/" + name + "Wheels") as Wheels;
                    wheels.IncreaseLevel(name);
                    break;
                case 6:
                    Wings wings = Resources.Load("Scriptable/Wings/" + name + "Wings") as Wings;
                    wings.IncreaseLevel(name);
                    break;
            }

            // Labels and bars are refreshed right after the level rises, so the next price or
            // MAXED appears at once.
            AdaptComponents();
            sound.clip = Resources.Load("Audio/FX/Ok") as AudioClip;
            sound.Play();
        }
        else
        {
            sound.clip = Resources.Load("Audio/FX/Cancel") as AudioClip;
            sound.Play();
        }

        black.SetActive(false);
        principal.gameObject.SetActive(false);    
    }

    /// <summary>
    /// Only moves the target number, clamped to 1..8. UpdateVehicleStatus does the actual change
    /// over later frames. Start calls this with 0 just to clamp the saved number.
    /// </summary>
    public void SelectVehicle(int direction)
    {
        int newVehicleNumber = objectiveVehicleNumber + direction;

        if (newVehicleNumber < 1)
            newVehicleNumber = 1;
        if (newVehicleNumber > 8)
            newVehicleNumber = 8;

        objectiveVehicleNumber = newVehicleNumber; 
    }

    /// <summary>
    /// Runs once per fixed step and animates a vehicle change as a sequence: shrink the component
    /// buttons to zero, slide the vehicle off screen, swap its data at the edge, re-enter from the
    /// opposite side, slide back to x = 0, then regrow the buttons. Each branch advances only one
    /// stage per call.
    /// </summary>
    private void UpdateVehicleStatus()
    {
        float linearSpeed = 3500.0f;
        float scaleSpeed = 5.0f;

        // While the target differs from the shown vehicle, the buttons must reach zero scale
        // before any sliding starts. At 5 per second, a full shrink from 1 takes about 0.2 s.
        if (objectiveVehicleNumber != selectedVehicleNumber)
        {
            if (vehicleComponents.localScale.x > 0)
            {
                vehicleComponents.localScale -= Vector3.one * scaleSpeed * Time.deltaTime;

                if (vehicleComponents.localScale.x < 0)
                {
                    // Clamping avoids a negative scale, which would mirror the buttons and also
                    // keep the x > 0 test false forever.
                    vehicleComponents.localScale = Vector3.zero;
                }
            }
            else
            {
                // A lower target slides the vehicle right and a higher target slides it left. The
                // new vehicle then enters from the side opposite its exit.
                if (objectiveVehicleNumber < selectedVehicleNumber)
                {
                    vehicleTransform.localPosition += Vector3.right * linearSpeed * Time.deltaTime;

                    if (vehicleTransform.localPosition.x > 1280)
                    {
                        // The data is swapped only when the vehicle is off screen at ±1280, so the
                        // change is never visible. At 3500 units per second, one 1280 leg takes
                        // about 0.37 s.
                        SetVehicleAttributes();
                        // The vehicle is placed at the far opposite edge so the settle branch
                        // below brings it back to the centre.
                        vehicleTransform.localPosition = -Vector3.right * 1280;
                    }
                }
                else
                {
                    vehicleTransform.localPosition -= Vector3.right * linearSpeed * Time.deltaTime;

                    if (vehicleTransform.localPosition.x < -1280)
                    {
                        SetVehicleAttributes();
                        vehicleTransform.localPosition = Vector3.right * 1280;
                    }
                }
            }
        }
        else
        {
            // This branch runs once the target is reached, which is also after
            // SetVehicleAttributes has made both numbers equal. It eases the vehicle back to x = 0
            // and only then regrows the buttons.
            if (vehicleTransform.localPosition.x != 0)
            {
                if (vehicleTransform.localPosition.x > 0)
                {
                    vehicleTransform.localPosition -= Vector3.right * linearSpeed * Time.deltaTime;
                    if (vehicleTransform.localPosition.x <= 0)
                    {
                        // Snapping to exactly zero is required, because the != 0 test above would
                        // otherwise never let the buttons grow back.
                        vehicleTransform.localPosition = Vector3.zero;
                    }
                }
                else
                {
                    vehicleTransform.localPosition += Vector3.right * linearSpeed * Time.deltaTime;
                    if (vehicleTransform.localPosition.x >= 0)
                    {
                        vehicleTransform.localPosition = Vector3.zero;
                    }
                }
            }
            else
            {
                if (vehicleComponents.localScale.x < 1)
                {
                    vehicleComponents.localScale += Vector3.one * scaleSpeed * Time.deltaTime;
                    if (vehicleComponents.localScale.x > 1)
                    {
                        vehicleComponents.localScale = Vector3.one;
                    }
                }
            }
        }

        // The arrows follow the target rather than the shown vehicle, so they hide as soon as the
        // player heads for an end of the 1..8 range.
        if (objectiveVehicleNumber == 1)
        {
            leftArrow.SetActive(false);
        }
        else
        {
            leftArrow.SetActive(true);
        }

        if (objectiveVehicleNumber == 8)
        {
            rightArrow.SetActive(false);
        }
        else
        {
            rightArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Commits the target as the shown vehicle. It also resets the Black Panel and Lock to match
    /// the unlock state, so the close handlers for options and purchases call it to restore the
    /// lock overlay that their open handlers hid.
    /// </summary>
    private void SetVehicleAttributes()
    {
        Image vehicleImage = transform.FindChild("Vehicle").GetComponent<Image>();

        selectedVehicleNumber = objectiveVehicleNumber;
        selectedVehicle = Resources.Load("Vehicles/Prefabs/Vehicle" + objectiveVehicleNumber) as GameObject;

        // unlockedVehicle is zero-based while vehicle numbers start at 1, hence the minus 1.
        if(GameGlobals.unlockedVehicle[selectedVehicle.GetComponent<VehicleMovement2D>().vehicleNumber - 1] == 1)
        {            
            transform.FindChild("Black Panel").gameObject.SetActive(false);
            transform.FindChild("Black Panel").FindChild("Lock").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("Black Panel").gameObject.SetActive(true);
            transform.FindChild("Black Panel").FindChild("Lock").gameObject.SetActive(true);
            SetVehicleRequirement();
        }

        string name = selectedVehicle.GetComponent<VehicleMovement2D>().displayedName;

        Resources.Load<Battery>("Scriptable/Battery/" + name + "Battery").Init(name);
        Resources.Load<Engine>("Scriptable/Engine/" + name + "Engine").Init(name);
        Resources.Load<Transmission>("Scriptable/Transmission/" + name + "Transmission").Init(name);
        Resources.Load<WeightRedist>("Scriptable/WeightRedist/" + name + "WeightRedist").Init(name);
        Resources.Load<Wheels>("Scriptable/Wheels/" + name + "Wheels").Init(name);
        Resources.Load<Wings>("Scriptable/Wings/" + name + "Wings").Init(name);

        Texture2D image = Resources.Load("UI/Garage/GarageVehicle" + selectedVehicleNumber) as Texture2D;
        vehicleImage.overrideSprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), Vector2.zero);

        AdaptComponents();
        // Every committed switch is persisted, so Awake reopens the garage on the last vehicle
        // shown.
        GameSerializer.SaveSelectedVehicle(selectedVehicleNumber);
    }

    private void SetVehicleRequirement()
    {
        Text lockText = transform.FindChild("Black Panel").FindChild("Lock").FindChild("Text").GetComponent<Text>();

        // Vehicle 1 has no case, so the lock text is left as it was. These strings only describe
        // the requirement; unlocking happens elsewhere.
        switch (selectedVehicleNumber)
        {
            case 2:
                lockText.text = "Complete track 1 To unlock";
                break;
            case 3:
                lockText.text = "Get a Bronze Medal To unlock";
                break;
            case 4:
                lockText.text = "Get 3 Bronze Medals To unlock";
                break;
            case 5:
                lockText.text = "Get 5 Bronze Medals To unlock";
                break;
            case 6:
                lockText.text = "Get 5 Bronze and a Silver Medals To unlock";
                break;
            case 7:
                lockText.text = "Get 5 Bronze and 3 Silver Medals To unlock";
                break;
            case 8:
                lockText.text = "Get 7 Silver Medals To unlock";
                break;
        }
    }

    public void OpenOptions()
    {
        GameObject black = transform.FindChild("Black Panel").gameObject;
        GameObject lockScreen = transform.FindChild("Black Panel").FindChild("Lock").gameObject;
        GameObject options = transform.FindChild("Black Panel").FindChild("Options").gameObject;

        black.SetActive(true);
        lockScreen.SetActive(false);
        options.SetActive(true);
    }

    /// <summary>
    /// Calling SetVehicleAttributes restores the Black Panel and Lock for a locked vehicle, or
    /// hides them for an unlocked one.
    /// </summary>
    public void CloseOptions()
    {
        GameObject options = transform.FindChild("Black Panel").FindChild("Options").gameObject;

        SetVehicleAttributes();
        options.SetActive(false);
        sound.clip = Resources.Load("Audio/FX/Ok") as AudioClip;
        sound.Play();
    }

    public void Mute(string type)
    {
        if(type == "Sound")
        {
            GameMusic.soundVolume = 0;
            transform.FindChild("Black Panel").FindChild("Options").FindChild("Sound Bar").GetComponent<Scrollbar>().value = 0;
            sound.volume = GameMusic.soundVolume;
            transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(true);
        }
        else if(type == "Music")
        {
            transform.FindChild("Black Panel").FindChild("Options").FindChild("Music Bar").GetComponent<Scrollbar>().value = 0;
            GameMusic.musicVolume = 0;
            transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(true);
        }

        GameSerializer.SaveGameMusic();
    }

    /// <summary>
    /// Both sliders save on every change, and a value of exactly 0 shows the mute icon.
    /// </summary>
    public void MusicScroll(string type)
    {
        if(type == "Sound")
        {
            GameMusic.soundVolume = transform.FindChild("Black Panel").FindChild("Options").FindChild("Sound Bar").GetComponent<Scrollbar>().value;
            sound.volume = GameMusic.soundVolume;

            if(GameMusic.soundVolume == 0)
            {
                transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(true);
            }
            else
            {
                transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(false);
            }
        }
        else if(type == "Music")
        {
            GameMusic.musicVolume = transform.FindChild("Black Panel").FindChild("Options").FindChild("Music Bar").GetComponent<Scrollbar>().value;

            if (GameMusic.musicVolume == 0)
            {
                transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(true);
            }
            else
            {
                transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(false);
            }
        }

        GameSerializer.SaveGameMusic();
    }

	public void OpenPurchases()
	{
		GameObject black = transform.FindChild("Black Panel").gameObject;
		GameObject lockScreen = transform.FindChild("Black Panel").FindChild("Lock").gameObject;
		GameObject purchases = transform.FindChild("Black Panel").FindChild("Purchases").gameObject;

        int numOfUnlockedVehicles = 0;
        for (int i = 0; i < GameGlobals.unlockedVehicle.Length; i++)
        {
            if (GameGlobals.unlockedVehicle[i] == 1)
            {
                numOfUnlockedVehicles++;
            }
        }

        // All pack sizes scale with the number of unlocked vehicles. For example, 3 unlocked give
        // 3000, 10500, 30000 and 90000 coins. BuyCoins uses the same multipliers, so the displayed
        // amount and the granted amount match.
        purchases.transform.FindChild("Video").FindChild("Coins").GetComponent<Text>().text = (1000 * numOfUnlockedVehicles).ToString();
        purchases.transform.FindChild("Buy1").FindChild("Coins").GetComponent<Text>().text = (3500 * numOfUnlockedVehicles).ToString();
        purchases.transform.FindChild("Buy2").FindChild("Coins").GetComponent<Text>().text = (10000 * numOfUnlockedVehicles).ToString();
        purchases.transform.FindChild("Buy3").FindChild("Coins").GetComponent<Text>().text = (30000 * numOfUnlockedVehicles).ToString();

		black.SetActive(true);
		lockScreen.SetActive(false);
		purchases.SetActive(true);
	}

	public void ClosePurchases()
	{
		GameObject purchases = transform.FindChild("Black Panel").FindChild("Purchases").gameObject;
		
		SetVehicleAttributes();
		purchases.SetActive(false);
		sound.clip = Resources.Load("Audio/FX/Ok") as AudioClip;
        sound.Play();

        //Save the coin count
        GameSerializer.SaveGlobals();
	}

	public void BuyCoins(int num)
	{
        UnityAnalyticsIntegration integration = GameObject.FindGameObjectWithTag("AsynchroneLogic").GetComponent<UnityAnalyticsIntegration>();

        // With no unlocked vehicle, every pack grants 0 coins.
        coinsPackSelected = num;

        int numOfUnlockedVehicles = 0;
        for (int i = 0; i < GameGlobals.unlockedVehicle.Length; i++)
        {
            if (GameGlobals.unlockedVehicle[i] == 1)
            {
                numOfUnlockedVehicles++;
            }
        }

        switch(num)
		{
			case 0:
				ads.LaunchAdvertisement();
                integration.IAPPurchased("Video");
                // The video reward is added and saved at the moment the ad is launched.
                GameGlobals.coins += 1000 * numOfUnlockedVehicles;
                
                //And serialize teh value
                GameSerializer.SaveGlobals();
				break;
			case 1:
				// The coin amount goes to the IAP component with the pack index. The coins are
				// added there rather than here.
				coinsBought = 3500 * numOfUnlockedVehicles;
                integration.IAPPurchased("0.99 pack");
				IAP.LaunchIAP(1, coinsBought);
				break;
			case 2:
				coinsBought = 10000 * numOfUnlockedVehicles;
                integration.IAPPurchased("1.99 pack");
				IAP.LaunchIAP(2, coinsBought);
				break;
			case 3:
				coinsBought = 30000 * numOfUnlockedVehicles;
                integration.IAPPurchased("4.99 pack");
				IAP.LaunchIAP(3, coinsBought);
				break;
			default:
				break;
		}

        sound.clip = Resources.Load("Audio/FX/Ok") as AudioClip;
        sound.Play();
	}

	/// <summary>
	/// A locked target does nothing. When no ad is ready, the race starts straight away without the
	/// double-coins offer.
	/// </summary>
	public void Play()
	{	
        if (GameGlobals.unlockedVehicle[objectiveVehicleNumber - 1] == 0)
            return;

		GameObject black = transform.FindChild("Black Panel").gameObject;
		GameObject playVideo = transform.FindChild("Black Panel").FindChild("PlayVideo").gameObject;

        if (ads.IsAdReady())
        {
            black.SetActive(true);
            playVideo.SetActive(true);
        }
        else
        {
            PlayVideoAcceptDeny(false);
        }
        GameGlobals.doubleCoins = false;
	}

	public void PlayVideoAcceptDeny(bool accept)
	{
		if(accept)
		{
			ads.LaunchAdvertisement();
            GameGlobals.doubleCoins = true;
		}
        else
        {
            GameGlobals.doubleCoins = false;
        }

        // sceneChange stops repeated taps from queuing a second fade. The race also requires the
        // shown vehicle to be unlocked, not just the target.
        if (!sceneChange && GameGlobals.unlockedVehicle[selectedVehicle.GetComponent<VehicleMovement2D>().vehicleNumber - 1] == 1)
        {
            SceneManager.EndSceneWithFade("Track" + GameSerializer.LoadSelectedTrack(), 0.5f);
            sceneChange = true;
            GameMusic.musicPlaying = false;
            sound.clip = Resources.Load("Audio/FX/Ok") as AudioClip;
            sound.Play();
        }
	}

	public void BackToTracks()
	{
        // This uses the same one-shot guard as the race start, so only one scene change is ever
        // requested.
        if (!sceneChange)
        {
            SceneManager.EndSceneWithFade("UITracks", 0.5f);
            sceneChange = true;

            sound.clip = Resources.Load("Audio/FX/Ok") as AudioClip;
            sound.Play();
        }
	}
}
