/*
 * Runs the track selection menu: the player steps through tracks 1 to 8 and watches a sliding
 * preview, unlocks tracks with coins, opens the exit, options and coin purchase panels, and starts
 * story or challenge mode. SelectTrack sets objectiveTrack and saves it, SetTrackAvailability
 * redraws the stats and unlock overlay for that track, and UpdateTrackStatus animates each frame
 * until selectedTrack catches up with objectiveTrack. Coins, unlock flags, records and volumes
 * live in the static GameGlobals and GameMusic, and changes are written through GameSerializer.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectTrackUI : MonoBehaviour {


	/// <summary>
	/// Image shown at rest; during a slide it moves out while objectiveTrackTransform follows 512
	/// units from it.
	/// </summary>
	private RectTransform selectedTrackTransform;

	private RectTransform objectiveTrackTransform;


	private SelectTrackLogic logic;

	private RectTransform blackPanel;

	private Text coinsText;

	/// <summary>
	/// Track number, 1-based, whose picture is settled in the view; it changes only when a slide
	/// finishes.
	/// </summary>
	private int selectedTrack;

	/// <summary>
	/// Track the player has chosen; stats, unlocking and play buttons act on this one, reading the
	/// GameGlobals arrays at objectiveTrack-1, so track 1 maps to element 0.
	/// </summary>
	private int objectiveTrack;

	private int coinsBought;

	private int coinsPackSelected;

	/// <summary>
	/// Set once a scene transition starts, so repeated taps on the play buttons cannot start a
	/// second fade.
	/// </summary>
	private bool sceneChange;

	private UnityAdsIntegration ads;

	private UnityIAPIntegration IAP;

	private AudioSource sound;

	/// <summary>
	/// Caches UI parts, hides the overlay subpanels, shows the tutorial only while
	/// GameGlobals.tutorialTracks is 0, and syncs the option bars and mute icons to the stored
	/// volumes.
	/// </summary>
	private void Awake() 
	{
		selectedTrackTransform=transform.FindChild("Level Stats").FindChild("Track").FindChild("Actual").GetComponent<RectTransform>();
		objectiveTrackTransform=transform.FindChild("Level Stats").FindChild("Track").FindChild("Incoming").GetComponent<RectTransform>();

		logic=GameObject.FindGameObjectWithTag("Logic").GetComponent<SelectTrackLogic>();

		blackPanel=transform.FindChild("Black Panel").GetComponent<RectTransform>();

		coinsText=transform.FindChild("Coins Panel").transform.FindChild("Text").GetComponent<Text>();

		transform.FindChild("Black Panel").FindChild("Exit Screen").gameObject.SetActive(false);

		transform.FindChild("Black Panel").FindChild("Options").gameObject.SetActive(false);

		transform.FindChild("Black Panel").FindChild("Purchases").gameObject.SetActive(false);

		if(GameGlobals.tutorialTracks==0){
			transform.FindChild("TutorialScreen").gameObject.SetActive(true);
		} else {
			transform.FindChild("TutorialScreen").gameObject.SetActive(false);
		}

		selectedTrack=GameSerializer.LoadSelectedTrack();

		// With both numbers equal, UpdateTrackStatus has nothing to animate until the player picks
		// another track.
		objectiveTrack=selectedTrack;

		sceneChange=false;


		// The ads, purchase and sound components all come from the object tagged AsynchroneLogic,
		// so that object must exist in the scene.
		ads=GameObject.FindGameObjectWithTag("AsynchroneLogic").GetComponent<UnityAdsIntegration>();

		IAP=GameObject.FindGameObjectWithTag("AsynchroneLogic").GetComponent<UnityIAPIntegration>();

		sound=GameObject.FindGameObjectWithTag("AsynchroneLogic").transform.FindChild("Sound").GetComponent<AudioSource>();

		transform.FindChild("Black Panel").FindChild("Options").FindChild("Sound Bar").GetComponent<Scrollbar>().value=GameMusic.soundVolume;
		transform.FindChild("Black Panel").FindChild("Options").FindChild("Music Bar").GetComponent<Scrollbar>().value=GameMusic.musicVolume;

		if(GameMusic.soundVolume==0) { 
			transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(true);
		} else { 
			transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(false);
		}

		if(GameMusic.musicVolume==0) { 
			transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(true);
		} else { 
			transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(false);
		}
	}

	private void Start(){

		// A zero step keeps the saved track but still runs the whole selection path: incoming
		// sprite, save, stats and arrow visibility.
		SelectTrack(0);

		SetTrackAvailability();

		// The resting image is loaded here, since SelectTrack only sets the sprite of the incoming
		// image.
		var texture = Resources.Load("UI/TracksSelection/Track"+selectedTrack) as Texture2D;

		selectedTrackTransform.GetComponent<Image>().overrideSprite=Sprite.Create(texture, new Rect(0,0, texture.width, texture.height), new Vector2(0,0));
	}

	/// <summary>
	/// Runs the slide, refreshes the coin label and polls the ad service each frame, so the video
	/// reward button is locked whenever no ad is ready.
	/// </summary>
	void Update(){

		UpdateTrackStatus();

		coinsText.text=GameGlobals.coins.ToString();

		if(ads.IsAdReady()){ 
			transform.FindChild("Black Panel").FindChild("Purchases").FindChild("Video").FindChild("Lock").gameObject.SetActive(false);
			transform.FindChild("Black Panel").FindChild("Purchases").FindChild("Video").GetComponent<Button>().interactable=true;
		} else { 
			transform.FindChild("Black Panel").FindChild("Purchases").FindChild("Video").FindChild("Lock").gameObject.SetActive(true);
			transform.FindChild("Black Panel").FindChild("Purchases").FindChild("Video").GetComponent<Button>().interactable=false;
		}
	}

	public void CloseTutorial(){ 
	
		transform.FindChild("TutorialScreen").gameObject.SetActive(false);

		GameGlobals.tutorialTracks=1;
		GameSerializer.SaveGlobals();
	}
	public void ResetTutorials(){
		
		GameGlobals.tutorialGarage=0;
		GameGlobals.tutorialRace=0;
		GameGlobals.tutorialTracks=0;
		GameGlobals.tutorialUpgradeVehicle=0;
		
		GameSerializer.SaveGlobals();
	}
	/// <summary>
	/// Works as a two-step exit: the first call shows the confirmation and hides the unlock and
	/// options screens; a call while it is already showing quits the application.
	/// </summary>
	public void SetExitScreen(){

		GameObject blackPanel=transform.FindChild("Black Panel").gameObject;
		GameObject unlockScreen=transform.FindChild("Black Panel").FindChild("Unlock").gameObject;
		GameObject sureScreen=transform.FindChild("Black Panel").FindChild("Exit Screen").gameObject;
		GameObject optionScreen=transform.FindChild("Black Panel").FindChild("Options").gameObject;

		if(!sureScreen.activeSelf){
			blackPanel.SetActive(true);
			sureScreen.SetActive(true);
			unlockScreen.SetActive(false);
			optionScreen.SetActive(false);
		} else {
			Application.Quit();
		}
	}
	/// <summary>
	/// Declining hides the confirmation and reruns SetTrackAvailability, which decides whether the
	/// black panel stays up for a locked track's unlock screen.
	/// </summary>
	public void AcceptDenyExit(bool accept){

		if(accept) Application.Quit();
		if(!accept) { 
			transform.FindChild("Black Panel").FindChild("Exit Screen").gameObject.SetActive(false);
			SetTrackAvailability();
			
			sound.clip=Resources.Load("Audio/FX/Cancel") as AudioClip;
			sound.Play();
		}
	}
	/// <summary>
	/// Redraws the stats area and overlay for objectiveTrack. An unlocked track hides the black
	/// panel and shows record and medal times; a locked one shows the unlock screen with its price
	/// and blanks the times.
	/// </summary>
	private void SetTrackAvailability(){

		GameObject unlockScreen=transform.FindChild("Black Panel").FindChild("Unlock").gameObject;
		var challengeButton=transform.FindChild("Challenge Mode").FindChild("Image").gameObject;
		var challengeImage=transform.FindChild("Challenge Mode").GetComponent<Image>();
		var challengeText=transform.FindChild("Challenge Mode").FindChild("Text").GetComponent<Text>();
		var trackRecordText=transform.FindChild("Level Stats").FindChild("Record").GetComponent<Text>();
		var trackObjectivesBronze=transform.FindChild("Level Stats").FindChild("Bronze").GetComponent<Text>();
		var trackObjectivesSilver=transform.FindChild("Level Stats").FindChild("Silver").GetComponent<Text>();
		var trackObjectivesGold=transform.FindChild("Level Stats").FindChild("Gold").GetComponent<Text>();

		if(GameGlobals.unlockedTrack[objectiveTrack-1]==1){ 
			blackPanel.gameObject.SetActive(false);
			unlockScreen.gameObject.SetActive(false);

			// A stored record of exactly 1000 is shown as no record.
			if(GameGlobals.challengeRecords[objectiveTrack-1]==1000) { 
				trackRecordText.text="No record yet";
			} else { 
				// Seconds are split into minutes and seconds, each padded to two digits: 125.7
				// gives 2 and 5, shown as "02 : 05".
				trackRecordText.text="Personal Time:  "+Mathf.Floor(GameGlobals.challengeRecords[objectiveTrack-1]/60).ToString("00")+" : "+Mathf.Floor(GameGlobals.challengeRecords[objectiveTrack-1]%60).ToString("00");
			}
			trackObjectivesBronze.text="Bronze Time:  "+Mathf.Floor(GameGlobals.bronzeTimes[objectiveTrack-1]/60).ToString("00")+" : "+Mathf.Floor(GameGlobals.bronzeTimes[objectiveTrack-1]%60).ToString("00");
			trackObjectivesSilver.text="Silver Time:  "+Mathf.Floor(GameGlobals.silverTimes[objectiveTrack-1]/60).ToString("00")+" : "+Mathf.Floor(GameGlobals.silverTimes[objectiveTrack-1]%60).ToString("00");
			trackObjectivesGold.text="Gold Time:  "+Mathf.Floor(GameGlobals.goldTimes[objectiveTrack-1]/60).ToString("00")+" : "+Mathf.Floor(GameGlobals.goldTimes[objectiveTrack-1]%60).ToString("00");

			// Challenge mode is drawn faded (alpha 100 of 255) with its lock image shown unless
			// this track's challenge flag is 1.
			if(GameGlobals.unlockedTrackChallenge[objectiveTrack-1]==1){
				challengeButton.SetActive(false);
				challengeImage.color=Color.white;
				challengeText.color=new Color32(94,117,127,255);
			} else { 
				challengeButton.SetActive(true);
				challengeImage.color=new Color32(255,255,255,100);
				challengeText.color=new Color32(94,117,127,100);
			}

		} else { 
			blackPanel.gameObject.SetActive(true);
			unlockScreen.gameObject.SetActive(true);
			blackPanel.FindChild("Unlock").FindChild("Button").FindChild("Text").GetComponent<Text>().text="Unlock - "+GameGlobals.unlockTrackPrices[objectiveTrack-1];
			trackRecordText.text=string.Empty;
			trackObjectivesBronze.text=string.Empty;
			trackObjectivesSilver.text=string.Empty;
			trackObjectivesGold.text=string.Empty;

		}
	}
	
	/// <summary>
	/// Slides the two images at 2000 units per second toward the chosen track. For a higher track
	/// the resting image moves left with the new one 512 units to its right; once the new one
	/// passes x = 0 both snap to zero and the resting image takes the new sprite. 512 units at 2000
	/// per second take about 0.26 s.
	/// </summary>
	private void UpdateTrackStatus(){
		
		if(selectedTrack!=objectiveTrack){
			if(selectedTrack<objectiveTrack){
				
				selectedTrackTransform.transform.localPosition-=Vector3.right*2000*Time.deltaTime;
				
				objectiveTrackTransform.transform.localPosition=selectedTrackTransform.transform.localPosition+Vector3.right*512;
				
				if(objectiveTrackTransform.transform.localPosition.x<0){
					objectiveTrackTransform.transform.localPosition=Vector3.zero;
					selectedTrack=objectiveTrack;
					var texture = Resources.Load("UI/TracksSelection/Track"+selectedTrack) as Texture2D;
					selectedTrackTransform.GetComponent<Image>().overrideSprite=Sprite.Create(texture, new Rect(0,0, texture.width, texture.height), new Vector2(0,0));
					selectedTrackTransform.transform.localPosition=Vector3.zero;
				}
				
			}else{
				
				// Mirror case for a lower track: both move right, the new image trails 512 units
				// to the left, and the slide ends once it passes x = 0.
				selectedTrackTransform.transform.localPosition+=Vector3.right*2000*Time.deltaTime;
				
				objectiveTrackTransform.transform.localPosition=selectedTrackTransform.transform.localPosition-Vector3.right*512;
				
				if(objectiveTrackTransform.transform.localPosition.x>0){
					objectiveTrackTransform.transform.localPosition=Vector3.zero;
					selectedTrack=objectiveTrack;
					var texture = Resources.Load("UI/TracksSelection/Track"+selectedTrack) as Texture2D;
					selectedTrackTransform.GetComponent<Image>().overrideSprite=Sprite.Create(texture, new Rect(0,0, texture.width, texture.height), new Vector2(0,0));
					selectedTrackTransform.transform.localPosition=Vector3.zero;
				}
			}
			
		}
		
	}

	/// <summary>
	/// Direction is -1 or +1 from the arrows, 0 from Start. The target is clamped to 1..8: from
	/// track 8, +1 stays 8. Because it adds to selectedTrack, which changes only when a slide ends,
	/// several presses during one slide all pick the same neighbour.
	/// </summary>
	public void SelectTrack(int direction){

		var imageObjective=objectiveTrackTransform.GetComponent<Image>();

		int newTrackNumber=selectedTrack+direction;

		if(newTrackNumber<1) newTrackNumber=1;
		if(newTrackNumber>8) newTrackNumber=8;

		objectiveTrack=newTrackNumber;

		var objectiveTexture = Resources.Load("UI/TracksSelection/Track"+objectiveTrack) as Texture2D;
		imageObjective.overrideSprite=Sprite.Create(objectiveTexture, new Rect(0,0, objectiveTexture.width, objectiveTexture.height), new Vector2(0,0));

		// The choice is saved at once, before any slide completes.
		GameSerializer.SaveSelectedTrack(newTrackNumber);

		SetTrackAvailability();

		var leftArrow=transform.FindChild("Left Arrow").gameObject;
		var rightArrow=transform.FindChild("Right Arrow").gameObject;

		// Hides whichever arrow would point past either end of the 1..8 range.
		if(newTrackNumber==1) {leftArrow.SetActive(false);} else {leftArrow.SetActive(true);}
		if(newTrackNumber==8) {rightArrow.SetActive(false);} else {rightArrow.SetActive(true);}
	}
	/// <summary>
	/// Deducts the price and sets the unlock flag only when coins cover it; with 500 coins and a
	/// price of 800 nothing changes. Globals are saved and the view redrawn either way.
	/// </summary>
	public void UnlockTrack(){

		if(GameGlobals.coins>=GameGlobals.unlockTrackPrices[objectiveTrack-1]){ 
			GameGlobals.unlockedTrack[objectiveTrack-1]=1;
			GameGlobals.coins-=GameGlobals.unlockTrackPrices[objectiveTrack-1];
		}

		GameSerializer.SaveGlobals();
		SetTrackAvailability();
	}
	public void PlayStory(){

		if(!sceneChange){ 

			if(GameGlobals.unlockedTrack[objectiveTrack-1]==1){

				// Story needs the track flag to equal 1; stageType is set for the garage scene
				// while the fade runs over 0.5 s.
				SceneManager.EndSceneWithFade("UIGarage",0.5f);
				GameFlow.stageType=GameFlow.StageType.Story;
				sceneChange=true;

				sound.clip=Resources.Load("Audio/FX/Ok") as AudioClip;
				sound.Play();
			}
		}
	}	
	public void PlayChallenge(){

		if(!sceneChange){ 

			// Unlike story, any challenge flag of 1 or more counts as unlocked.
			if(GameGlobals.unlockedTrackChallenge[objectiveTrack-1]>=1){

				SceneManager.EndSceneWithFade("UIGarage",0.5f);
				GameFlow.stageType=GameFlow.StageType.Challenge;
				sceneChange=true;
				
				sound.clip=Resources.Load("Audio/FX/Ok") as AudioClip;
				sound.Play();
			}
		}
	}
	public void OpenOptions(){
		
		GameObject blackPanel=transform.FindChild("Black Panel").gameObject;
		GameObject unlockScreen=transform.FindChild("Black Panel").FindChild("Unlock").gameObject;
		GameObject exitScreen=transform.FindChild("Black Panel").FindChild("Exit Screen").gameObject;
		GameObject optionsScreen=transform.FindChild("Black Panel").FindChild("Options").gameObject;

		blackPanel.SetActive(true);
		exitScreen.SetActive(false);
		unlockScreen.SetActive(false);
		optionsScreen.SetActive(true);
		
	}
	/// <summary>
	/// Calls SetTrackAvailability rather than hiding the black panel itself, so the panel stays up
	/// if the current track is still locked.
	/// </summary>
	public void CloseOptions(){
		
		GameObject exitScreen=transform.FindChild("Black Panel").FindChild("Exit Screen").gameObject;
		GameObject optionsScreen=transform.FindChild("Black Panel").FindChild("Options").gameObject;
		exitScreen.SetActive(false);
		optionsScreen.SetActive(false);
		SetTrackAvailability();
		
		sound.clip=Resources.Load("Audio/FX/Ok") as AudioClip;
		sound.Play();
	}

	/// <summary>
	/// Sets the chosen volume to 0, moves its bar to 0, shows its mute icon, then saves. Only the
	/// sound volume is applied to the local AudioSource here; the music change is stored in
	/// GameMusic.
	/// </summary>
	public void Mute(string type)
	{
		if(type=="Sound") {
			GameMusic.soundVolume=0;
			transform.FindChild("Black Panel").FindChild("Options").FindChild("Sound Bar").GetComponent<Scrollbar>().value=0;
			sound.volume=GameMusic.soundVolume; 
			transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(true);
		} else if(type=="Music") { 
			transform.FindChild("Black Panel").FindChild("Options").FindChild("Music Bar").GetComponent<Scrollbar>().value=0;
			GameMusic.musicVolume=0;
			transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(true);
		}

		GameSerializer.SaveGameMusic();
	}
	/// <summary>
	/// Called when a volume bar moves: copies the bar value into GameMusic, shows the mute icon
	/// only when that value is 0, and saves. Strings other than "Sound" or "Music" change nothing
	/// but still save.
	/// </summary>
	public void MusicScroll(string type)
	{
		if(type=="Sound") {
			GameMusic.soundVolume=transform.FindChild("Black Panel").FindChild("Options").FindChild("Sound Bar").GetComponent<Scrollbar>().value;
			sound.volume=GameMusic.soundVolume; if(GameMusic.soundVolume==0) { transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(true);} else { transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Sound").FindChild("Image").gameObject.SetActive(false);}
		} else if(type=="Music") { 
			GameMusic.musicVolume=transform.FindChild("Black Panel").FindChild("Options").FindChild("Music Bar").GetComponent<Scrollbar>().value;
			if(GameMusic.musicVolume==0) { transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(true);} else { transform.FindChild("Black Panel").FindChild("Options").FindChild("Mute Music").FindChild("Image").gameObject.SetActive(false);}
		}

		GameSerializer.SaveGameMusic();
	}

	/// <summary>
	/// Offers scale with the count of vehicles flagged 1: with 3 unlocked the video shows 3000 and
	/// the packs 10500, 30000 and 90000 coins; with none, all show 0.
	/// </summary>
	public void OpenPurchases(){
		
		GameObject blackPanel=transform.FindChild("Black Panel").gameObject;
		GameObject unlockScreen=transform.FindChild("Black Panel").FindChild("Unlock").gameObject;
		GameObject purchaseScreen=transform.FindChild("Black Panel").FindChild("Purchases").gameObject;

		int carsUnlocked=0;

		for(int i=0;i<GameGlobals.unlockedVehicle.Length;i++) { 
			if(GameGlobals.unlockedVehicle[i]==1) { 
				carsUnlocked++;
			}
		}
		purchaseScreen.transform.FindChild("Video").FindChild("Coins").GetComponent<Text>().text=(1000*carsUnlocked).ToString();
		purchaseScreen.transform.FindChild("Buy1").FindChild("Coins").GetComponent<Text>().text=(3500*carsUnlocked).ToString();
		purchaseScreen.transform.FindChild("Buy2").FindChild("Coins").GetComponent<Text>().text=(10000*carsUnlocked).ToString();
		purchaseScreen.transform.FindChild("Buy3").FindChild("Coins").GetComponent<Text>().text=(30000*carsUnlocked).ToString();

		blackPanel.SetActive(true);
		unlockScreen.SetActive(false);
		purchaseScreen.SetActive(true);
	}	
	/// <summary>
	/// Hides purchases, lets SetTrackAvailability decide whether the black panel stays, and saves
	/// the coin state.
	/// </summary>
	public void ClosePurchases(){

		GameObject purchaseScreen=transform.FindChild("Black Panel").FindChild("Purchases").gameObject;
		purchaseScreen.SetActive(false);

		sound.clip=Resources.Load("Audio/FX/Ok") as AudioClip;
		sound.Play();

		SetTrackAvailability();

		GameSerializer.SaveGlobals();
	}

	/// <summary>
	/// num picks the offer: 0 launches an ad, credits 1000 coins per unlocked vehicle right away
	/// and saves; 1 to 3 log an analytics event and pass the pack index and computed amount to the
	/// IAP integration. Other values only play the sound.
	/// </summary>
	public void BuyCoins(int num){
		
		UnityAnalyticsIntegration unityAnalytics=GameObject.FindGameObjectWithTag("AsynchroneLogic").GetComponent<UnityAnalyticsIntegration>();

		// coinsPackSelected and coinsBought keep the last choice on this component.
		coinsPackSelected=num;

		int carsUnlocked=0;

		for(int i=0;i<GameGlobals.unlockedVehicle.Length;i++) { 
			if(GameGlobals.unlockedVehicle[i]==1) {
				carsUnlocked++;}
		}
		switch(num)
		{
			case 0:
				ads.LaunchAdvertisement();
				unityAnalytics.IAPPurchased("Video");
				GameGlobals.coins+=1000*carsUnlocked;
				GameSerializer.SaveGlobals();
				break;
			case 1:
				coinsBought=3500*carsUnlocked;
				unityAnalytics.IAPPurchased("0.99 pack");
				IAP.LaunchIAP(1,coinsBought);
				break;
			case 2:
				coinsBought=10000*carsUnlocked;
				unityAnalytics.IAPPurchased("1.99 pack");
				IAP.LaunchIAP(2,coinsBought);
				break;
			case 3:
				coinsBought=30000*carsUnlocked;
				unityAnalytics.IAPPurchased("4.99 pack");
				IAP.LaunchIAP(3,coinsBought);
				break;
			default:
				break;
		}

		sound.clip=Resources.Load("Audio/FX/Ok") as AudioClip;
		sound.Play();
	}
}
