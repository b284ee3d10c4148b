/*
 * Runs a race. Awake spawns the saved vehicle prefab at the Start object and publishes it as
 * GameTrack.trackVehicle. Start sets tire friction from the vehicle's grip and picks music by
 * stage type. Update waits for the vehicle to pass the track's finish x, then runs CheckUnlocks to
 * queue GameEventsPool notifications and update unlocks, records and medals, and saves them.
 * trackNumber is 1-based, so every per-track table is indexed with trackNumber-1.
 */
using UnityEngine;

public class TrackLogic : MonoBehaviour 
{
	private TrackUI UI;
	private GameObject startSpawn;
	private GameObject selectedVehicle;
	private VehicleMovement2D vehicle;
	private float baseFriction;
	private bool trackFinished;
	public int trackNumber;
	public PhysicsMaterial2D physMaterial;
	public PhysicsMaterial2D physMaterialDerivated;
	private AudioSource music;
	
	void Awake()
	{
		// While tutorialRace is still 0 the fade-in is almost instant.
		if(GameGlobals.tutorialRace == 0)
		{
			SceneManager.BeginSceneWithFade(0.01f);
		}
		else
		{
			SceneManager.BeginSceneWithFade(0.5f);
		}
		
		// The normalized down vector times 9.81 gives (0, -9.81).
		Physics2D.gravity = new Vector2(0, -1).normalized * 9.81f;
		// Time scale is reset to 1 on every load, including the R restart below.
		Time.timeScale = 1;
		UI = GameObject.FindGameObjectWithTag("UI").GetComponent<TrackUI>();
		startSpawn = GameObject.FindGameObjectWithTag("Start");
		// The prefab path is "Vehicles/Prefabs/Vehicle" followed by the selection saved in
		// GameSerializer.
		selectedVehicle = Instantiate(Resources.Load("Vehicles/Prefabs/Vehicle" + GameSerializer.LoadSelectedVehicle()) as GameObject);
		GameTrack.trackVehicle = selectedVehicle.GetComponent<VehicleMovement2D>();
		vehicle = GameTrack.trackVehicle;
		vehicle.transform.position = startSpawn.transform.position;
		trackFinished = false;
		music = GameObject.FindGameObjectWithTag("AsynchroneLogic").transform.FindChild("Music").GetComponent<AudioSource>();
	}

	void Start()
	{
		// This runs in Start, after Awake has set vehicle. wheelGrip acts as a percentage: base
		// friction 0.8 with grip 75 gives 0.6. The value is written onto the derived material
		// asset, not a copy.
		physMaterialDerivated.friction = physMaterial.friction * vehicle.wheelGrip / 100f;
		AudioClip clip;
		if(GameFlow.stageType == GameFlow.StageType.Story)
		{
			clip = Resources.Load("Audio/Music/Story") as AudioClip;
		}
		else
		{
			clip = Resources.Load("Audio/Music/Challenge") as AudioClip;
		}
		if(!GameMusic.musicPlaying)
		{
			GameMusic.PlayWithFadeIn(music, clip, GameMusic.AudioType.Music);
		}
	}
	
	void Update () 
	{
		// trackFinished latches, so the finish handling runs once per load.
		if(vehicle.transform.position.x > GameGlobals.trackFinishPosition[trackNumber-1] && !trackFinished)
		{
			vehicle.TrackFinished();
			CheckUnlocks();
			// Saving after CheckUnlocks makes the new unlocks, record and medal persist.
			GameSerializer.SaveGlobals();
			trackFinished = true;
		}
		
		// Holding R reloads the current level, which restarts the race.
		if(Input.GetKey(KeyCode.R))
		{
			Application.LoadLevel(Application.loadedLevel);
		}
		
		GameMusic.Update(music, GameMusic.AudioType.Music);
	}
	
	void CheckUnlocks()
	{
		// The analytics component is taken from the AsynchroneLogic-tagged object.
		UnityAnalyticsIntegration analytics = GameObject.FindGameObjectWithTag("AsynchroneLogic").GetComponent<UnityAnalyticsIntegration>();
		
		// Finishing any track unlocks the bike. The event and analytics call fire only while it is
		// still locked.
		if(GameGlobals.unlockedVehicle[1] == 0)
		{
			GameEventsPool.Add(Resources.Load("UI/Garage/GarageVehicle2") as Texture2D, "Bike unlocked!");
			analytics.CarUnlocked(2);
		}
		GameGlobals.unlockedVehicle[1] = 1; //bike
		
		if(GameGlobals.unlockedTrackChallenge[trackNumber-1] == 0)
		{
			GameEventsPool.Add(Resources.Load("UI/Garage/GarageChallenge") as Texture2D, "Unlocked challenge mode of this stage! Check the new mode on the track selecion menu");
			GameGlobals.unlockedTrackChallenge[trackNumber-1] = 1; //challenge of the track
		}
		
		if(GameFlow.stageType == GameFlow.StageType.Challenge) 
		{
			// Elapsed time is floored to whole seconds. It becomes the new record only when
			// strictly below the stored one.
			if(GameGlobals.challengeRecords[trackNumber-1] > Mathf.FloorToInt(GameObject.FindGameObjectWithTag("UI").GetComponent<TrackUI>().elapsedTime))
			{
				GameGlobals.challengeRecords[trackNumber-1] = Mathf.FloorToInt(GameObject.FindGameObjectWithTag("UI").GetComponent<TrackUI>().elapsedTime);
				// Tiers are checked best first with strict less-than. On track 1 (gold 75, silver
				// 95, bronze 120) a record of 90 earns silver, while exactly 95 earns bronze.
				if(GameGlobals.challengeRecords[trackNumber-1] < GameGlobals.goldTimes[trackNumber-1])
				{
					GameEventsPool.Add(Resources.Load("UI/Generic/MedalGold") as Texture2D, "You won a gold medal!");
					GameGlobals.challengeMedals[trackNumber-1] = 3;
					UI.CheckNewMedal(3);
				}
				else if(GameGlobals.challengeRecords[trackNumber-1] < GameGlobals.silverTimes[trackNumber-1])
				{
					GameEventsPool.Add(Resources.Load("UI/Generic/MedalSilver") as Texture2D, "You won a silver medal!");
					GameGlobals.challengeMedals[trackNumber-1] = 2;
					UI.CheckNewMedal(2);
				}
				else if(GameGlobals.challengeRecords[trackNumber-1] < GameGlobals.bronzeTimes[trackNumber-1])
				{
					GameEventsPool.Add(Resources.Load("UI/Generic/MedalBronze") as Texture2D, "You won a bronze medal!");
					GameGlobals.challengeMedals[trackNumber-1] = 1;
					UI.CheckNewMedal(1);
				}
				else
				{
					// 0 tells the UI that the record improved but earned no medal.
					UI.CheckNewMedal(0);
				}
			}
			else
			{
				// No new record was set, so no medal is reported.
				UI.CheckNewMedal(0);
			}
			
			GameGlobals.unlockedVehicle[1] = 1; //bike
			GameGlobals.unlockedTrackChallenge[trackNumber-1] = 1; //challenge of the track
			
			int bronzes = 0;
			int silvers = 0;
			int golds = 0;

			// This is the same cumulative count as GarageLogic.CheckUnlocks, now including any
			// medal just won.
			for(int x = 0; x < GameGlobals.challengeMedals.Length; x ++)
			{
				if(GameGlobals.challengeMedals[x] == 3)
				{
					bronzes++;
					silvers++;
					golds++;
				}
				else if(GameGlobals.challengeMedals[x] == 2)
				{
					bronzes++;
					silvers++;
				}
				else if(GameGlobals.challengeMedals[x] == 1)
				{
					bronzes++;
				}
			}
			
			// Each threshold queues an event and an analytics call only on first unlock. The
			// analytics car number is the array index plus one.
			if(bronzes >= 1)
			{
				if(GameGlobals.unlockedVehicle[2] == 0)
				{
					GameEventsPool.Add(Resources.Load("UI/Garage/GarageVehicle3") as Texture2D, "Berlina unlocked!");
					analytics.CarUnlocked(3);
				}
				GameGlobals.unlockedVehicle[2] = 1; //berlina
			}
			if(bronzes >= 3)
			{
				if(GameGlobals.unlockedVehicle[3] == 0)
				{
					GameEventsPool.Add(Resources.Load("UI/Garage/GarageVehicle4") as Texture2D, "Eco car unlocked!");
					analytics.CarUnlocked(4);
				}
				GameGlobals.unlockedVehicle[3] = 1; //eco car
			}
			if(bronzes >= 5)
			{
				if(GameGlobals.unlockedVehicle[4] == 0)
				{
					GameEventsPool.Add(Resources.Load("UI/Garage/GarageVehicle5") as Texture2D, "4x4 unlocked!");
					analytics.CarUnlocked(5);
				}
				GameGlobals.unlockedVehicle[4] = 1; //4x4
				
			}
			if(bronzes >= 5 && silvers >= 1)
			{
				if(GameGlobals.unlockedVehicle[5] == 0)
				{
					GameEventsPool.Add(Resources.Load("UI/Garage/GarageVehicle6") as Texture2D, "Quad unlocked!");
					analytics.CarUnlocked(6);
				}
				GameGlobals.unlockedVehicle[5] = 1; //quad
			}
			if(bronzes >= 5 && silvers >= 3)
			{
				if(GameGlobals.unlockedVehicle[6] == 0)
				{
					GameEventsPool.Add(Resources.Load("UI/Garage/GarageVehicle7") as Texture2D, "Race car unlocked!");
					analytics.CarUnlocked(7);
				}
				GameGlobals.unlockedVehicle[6] = 1; //race
			}
			if(silvers >= 7)
			{
				if(GameGlobals.unlockedVehicle[7] == 0)
				{
					GameEventsPool.Add(Resources.Load("UI/Garage/GarageVehicle8") as Texture2D, "Tron car unlocked!");
					analytics.CarUnlocked(8);
				}					
				GameGlobals.unlockedVehicle[7] = 1; //tron
			}
		}
	}
}
