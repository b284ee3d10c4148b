/*
 * Runs the garage scene. It fades in, loads the saved globals, re-derives vehicle unlocks from the
 * medals, starts menu music if none is playing, and sends Escape to GarageUI.BackToTracks.
 */
using UnityEngine;

public class GarageLogic : MonoBehaviour 
{
	private AudioSource music;
	
	void Awake()
	{
		SceneManager.BeginSceneWithFade(0.5f);
		GameSerializer.LoadGlobals();
		// This must follow LoadGlobals so that it counts the saved medals.
		CheckUnlocks();
		music = GameObject.FindGameObjectWithTag("AsynchroneLogic").transform.FindChild("Music").GetComponent<AudioSource>();
	}

	void Start () 
	{
		AudioClip clip = Resources.Load("Audio/Music/MainMenu") as AudioClip;
		// When music is already playing this is skipped, so the menu track carries on from the
		// previous scene.
		if(!GameMusic.musicPlaying)
		{
			GameMusic.PlayWithFadeIn(music, clip, GameMusic.AudioType.Music);
		}

	}
	
	void Update () 
	{
		GameMusic.Update(music, GameMusic.AudioType.Music);
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GameObject.FindGameObjectWithTag("UI").GetComponent<GarageUI>().BackToTracks();
		}
	}
	
	void CheckUnlocks()
	{
		int bronzes = 0;
		int silvers = 0;
		int golds = 0;
		
		// Medals count cumulatively, so a gold also counts as a silver and a bronze. Medals {3, 2,
		// 1, 0, ...} give 3 bronzes and 2 silvers, which unlocks vehicles 2 and 3.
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
		
		// These checks only ever set flags to 1. Unlike TrackLogic.CheckUnlocks, they queue no
		// unlock events.
		if(bronzes >= 1)
		{
			GameGlobals.unlockedVehicle[2] = 1; //berlina
		}
		if(bronzes >= 3)
		{
			GameGlobals.unlockedVehicle[3] = 1; //eco car
		}
		if(bronzes >= 5)
		{
			GameGlobals.unlockedVehicle[4] = 1; //4x4
		}
		if(bronzes >= 5 && silvers >= 1)
		{
			GameGlobals.unlockedVehicle[5] = 1; //quad
		}
		if(bronzes >= 5 && silvers >= 3)
		{
			GameGlobals.unlockedVehicle[6] = 1; //race
		}
		if(silvers >= 7)
		{
			GameGlobals.unlockedVehicle[7] = 1; //tron
		}
	}
}
