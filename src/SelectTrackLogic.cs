/*
 * Runs the track selection scene. It fades in, loads globals and audio settings, applies the sound
 * volume, starts menu music if none is playing, and routes Escape to the exit screen.
 */
using UnityEngine;

public class SelectTrackLogic : MonoBehaviour 
{
	private SelectTrackUI UI;
	private AudioSource music;

	void Awake() 
	{
		SceneManager.BeginSceneWithFade(0.5f);
		GameSerializer.LoadGlobals();
		GameSerializer.LoadGameMusic();
		// Loading and then saving writes the current music settings straight back to storage.
		GameSerializer.SaveGameMusic();
		UI = GameObject.FindGameObjectWithTag("UI").GetComponent<SelectTrackUI>();
		// Both audio sources are children of the persistent AsynchroneLogic object, so they
		// survive scene changes.
		music = GameObject.FindGameObjectWithTag("AsynchroneLogic").transform.FindChild("Music").GetComponent<AudioSource>();
		GameObject.FindGameObjectWithTag("AsynchroneLogic").transform.FindChild("Sound").GetComponent<AudioSource>().volume = GameMusic.soundVolume;
	}

	void Start () 
	{
		AudioClip clip = Resources.Load("Audio/Music/MainMenu") as AudioClip;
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
			UI.SetExitScreen();
		}
	}
}
