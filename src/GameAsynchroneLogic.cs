/*
 * Keeps one object alive across scene loads to draw full-screen colored fades, defer level loads
 * and handle the pause and quit keys. EndSceneWithFade raises the overlay's opacity, then flags
 * Update to load the named level while leaving the overlay opaque. BeginSceneWithFade lowers the
 * opacity back to zero. Both share sceneCounter and sceneTotalTime, which OnGUI reads, and each
 * stops every running coroutine first, so a new fade replaces the old one.
 */
using UnityEngine;
using System.Collections;

public class GameAsynchroneLogic : MonoBehaviour 
{
	private Texture2D sceneTexture;
	private Color sceneColor;
	private string sceneTitle;
	private float sceneTotalTime;
	private float sceneCounter;
	private bool endSceneWithFade, beginSceneWithFade;

	private bool launchSceneChange;

	void Awake ()
	{
		// Without this, Application.LoadLevel would destroy the object mid-fade and the overlay
		// would vanish during the switch.
		DontDestroyOnLoad(gameObject);

		sceneTexture = Texture2D.whiteTexture;
		sceneColor = Color.white;

		sceneTotalTime = 0;
		sceneCounter = 0;
		endSceneWithFade = false;
		beginSceneWithFade = false;

		launchSceneChange = false;
	}

	public void EndSceneWithFade(string sceneName, Texture2D texture, Color color, float timeInSeconds)
	{
		// StopAllCoroutines also cancels a pending ExitApplication coroutine.
		StopAllCoroutines();
		StartCoroutine(IEndSceneWithFade(sceneName, texture, color, timeInSeconds));
	}

	private IEnumerator IEndSceneWithFade(string sceneName, Texture2D texture, Color color, float timeInSeconds)
	{
		sceneTexture = texture;
		sceneColor = color;
		sceneTitle = sceneName;
		sceneTotalTime = timeInSeconds;
		sceneCounter = 0;
		// The counter counts up from 0, so the overlay's alpha rises from 0 to 1.
		endSceneWithFade = true;
		while(sceneCounter < sceneTotalTime)
		{
			sceneCounter += Time.deltaTime;
			yield return null;
		}

		endSceneWithFade = false;
		// beginSceneWithFade is set while sceneCounter still equals sceneTotalTime, which keeps
		// alpha at 1 through the load until BeginSceneWithFade starts counting down.
		beginSceneWithFade = true;
		launchSceneChange = true;
	}

	public void BeginSceneWithFade(Texture2D texture, Color color, float timeInSeconds)
	{
		StopAllCoroutines();
		StartCoroutine(IBeginSceneWithFade(texture, color, timeInSeconds));
	}

	private IEnumerator IBeginSceneWithFade(Texture2D texture, Color color, float timeInSeconds)
	{
		sceneTexture = texture;
		sceneColor = color;
		sceneTotalTime = timeInSeconds;
		// The counter starts full, so alpha falls from 1 to 0 over timeInSeconds.
		sceneCounter = sceneTotalTime;
		beginSceneWithFade = true;
		
		while(sceneCounter > 0)
		{
			sceneCounter -= Time.deltaTime;
			yield return null;
		}
		beginSceneWithFade = false;
	}

	void Update () 
	{
		//pause
		if(Input.GetKeyDown(KeyCode.P))
		{
			GameFlow.pause = !GameFlow.pause;
		}

		// GetKey is true on every frame the key is held, so each held frame starts another 0.5 s
		// ExitApplication coroutine.
		if(Input.GetKey(KeyCode.Escape))
		{
			StartCoroutine(ExitApplication());
		}

		// The load happens here, on the frame after the fade coroutine sets the flag.
		if(launchSceneChange)
		{
			launchSceneChange = false;
			Application.LoadLevel(sceneTitle);
		}
	}

	void OnGUI()
	{
		//screen fade effect
		if(endSceneWithFade || beginSceneWithFade)
		{
			// Alpha is the elapsed fraction of the fade: 0.25 s into a 0.5 s fade draws at 0.5
			// opacity.
			GUI.color = new Color(sceneColor.r, sceneColor.g, sceneColor.b, sceneCounter/sceneTotalTime);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), sceneTexture);
			// The color is reset so that later GUI drawing is not tinted.
			GUI.color = Color.white;
		}
	}

	private IEnumerator ExitApplication()
	{
		float counter = 0;
		while(counter < 0.5f)
		{
			counter += Time.deltaTime;
			yield return null;
		}
		Application.Quit();
	}

	void OnApplicationQuit()
	{
	}
}
