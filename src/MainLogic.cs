/*
 * Shows the splash screen for four seconds, or until Space is pressed, then fades to the UITracks
 * scene. Pressing R resets saved data through GameSerializer.Reset.
 */
using UnityEngine;

public class MainLogic : MonoBehaviour 
{
	private float logoTime;
	private float timeCounter;
	private bool sceneChange;

	void Awake () 
	{
		timeCounter = 0;
		logoTime = 4;
		sceneChange = false;
	}
	
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.R))
		{
			GameSerializer.Reset();
		}
		if(Input.GetKeyDown(KeyCode.Space))
		{
			// Jumping the counter to logoTime lets the check below pass as soon as deltaTime is
			// added.
			timeCounter = logoTime;
		}

		timeCounter += Time.deltaTime;
		if(timeCounter > logoTime && !sceneChange)
		{
			SceneManager.EndSceneWithFade("UITracks", 0.5f);
			// This guard makes sure EndSceneWithFade is requested only once.
			sceneChange = true;
		}
	}
}
