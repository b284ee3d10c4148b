/*
 * Fades a full-screen black image out at scene start and resets the time scale to normal speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUI : MonoBehaviour {

	private Image blackScreen;

	private float totalFadeInTime;

	private float timeCounter;

	private void Awake() 
	{
		blackScreen=transform.FindChild("Black Screen").GetComponent<Image>();

		blackScreen.color=Color.black;

		totalFadeInTime=2;

		timeCounter=0;

		Time.timeScale=1;
	}

	private void Update()
	{
		// Alpha drops by deltaTime/2 each frame, so an opaque screen clears in about 2 seconds.
		if(timeCounter<totalFadeInTime) 
		{
			if(blackScreen.color.a>0){ 
				blackScreen.color-=new Color(0,0,0,Time.deltaTime/totalFadeInTime);
			} else {
				blackScreen.color-=new Color(0,0,0,0);
			} 
		}
		timeCounter+=Time.deltaTime;
	}

}
