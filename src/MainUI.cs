/*
 * Runs the menu and game screens as one scene object that switches canvases, turns start commands
 * into a stage to play, reacts to stage results and crossfades music. StartGame launches the
 * StartGameReal coroutine, which resolves a command into mLastStageName, shows the level name
 * banner and calls Game.StartStage. Game.StageFinished then calls OnStageDone, which picks the
 * next stage and saves it in PlayerPrefs under "currentLevel" plus the pack id. Music requests
 * pass through SwitchMusic, DoSwitchMusic and FadeMusicIn, which share mSwitchOn and
 * mNextMusicTypes so that a request made during a fade is queued.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;

public enum MusicTypes
{
	None,
    CreditsScreenMusic,
	MainScreenMusic,
	GameMusic,
}


public class MainUI : MonoBehaviour {

	/// <summary>
	/// Set in Awake; other code, such as the confirm callback in StartGameReal, reaches the menu
	/// through it.
	/// </summary>
	public static MainUI SP;
	public static bool	mIsReleaseVersion	= true;
	public static string mGameVersion		= "1.047";
	public static bool	mIsFreeVersion	= false;
	public static readonly string[]	mFreePackNames = new string[]{ "O Negative","A Positive", "B Positive" };
	public static readonly string[] mFreePackDesc = new string[]{ "40 sharp levels for you to play.", "The pack unlocks after Level 30 of O Negative.","This pack unlocks after Level 30 of A Positive." };
	public static readonly string	mInDevPackName = "In Development";


	/// <summary>
	/// The stage being played or to be played next; it is advanced by "NEXT" and by OnStageDone,
	/// and reloaded from PlayerPrefs in Start and ChoosePack.
	/// </summary>
	static public string 	mLastStageName="";
	public static string 	mAnalyticsLastStageName="";

	[Header("Levels: "),TextArea(1, 3)]
	public string maps;
	[HideInInspector]
	public string[] mapsArray;

	[Space(15)]
	public GameObject 	canvasMainMenu;
	public GameObject 	canvasGame;
	public GameObject 	canvasRestartLevel;
	public GameObject 	canvasAllMenus;
	public Camera		GameCamera;
	public Text			textRestartLevel;
	public GameObject	showLeaderboard;
	public Button		closeRestartCanvas;
	public Image		shopSyringe;
	public GameObject 	replayUI;
	public GameObject	playbackWaning;
	private GameObject 	replayUIHolder;
	public GameObject	gameBackgroundFake;
	public Text		levelNameFlashIn;

	public Sprite[] quitSprites;

	public bool gameRunning = false;

	private MusicTypes mMusicType = MusicTypes.None;
	private float mMusicVolume = 0;
	private bool lastLevel=false;
	private AudioSource audio;
	private bool mSwitchOn;
	/// <summary>
	/// Copied from mLastStageName every time a stage starts, so "*Playback" replays the stage
	/// started last.
	/// </summary>
	public string mLastStageForPlayback = "";

	/// <summary>
	/// In a challenge that is not a replay, the leaderboard panel shows an uploading state with its
	/// button disabled until LastStageDoneUploading reports. The "Pack Complete" event carries the
	/// pack's played seconds and fingers lost.
	/// </summary>
	public void LastStageDone(bool Challenge)
	{
		CheckIfAllLevelsForPackCompleted();
		if(Challenge && !Game.mGame.mGameRecorder.IsPlayBack())
		{
			showLeaderboard.SetActive(true);
			showLeaderboard.GetComponentInChildren<Button>().interactable = false;
			showLeaderboard.GetComponentInChildren<Text>().text = "Uploading Score...";
			textRestartLevel.gameObject.SetActive(false);
//			analytics
			string eventName="Pack Complete";
			Dictionary<string,object> eventDic=new Dictionary<string, System.Object>();
			eventDic.Add("Pack ID",Game.mActualPackId);
			eventDic.Add("Time",Game.mGame.mGameSave.GetPlayedSec(Game.mActualPackId));
			eventDic.Add("Fingers Cut",Game.mGame.mGameSave.GetFingerLost(Game.mActualPackId));
			Analytics.CustomEvent(eventName,eventDic);
		}
		else
		{
			showLeaderboard.SetActive(false);
		}

	}

	void CheckIfAllLevelsForPackCompleted()
	{
		// Pack "DC" is never marked complete.
		if(Game.mActualPackId=="DC")return;
		string[] lLevels=Game.mGame.mPackMan.GetStages(Game.mActualPackId);
		for (int i = 0; i < lLevels.Length; i++)
		{
// if not every level completed && if PackComplete
			float lRtime=PlayerPrefs.GetFloat("RTime"+lLevels[i]);
			// PlayerPrefs.GetFloat returns 0 for a missing key, so a stage never finished also
			// stops the loop and nothing is written.
			if(lRtime == 0)
			{
				return;
			}
		}
		PlayerPrefs.SetInt("PackComplete"+Game.mActualPackId,1);
	}

	public void LastStageDoneUploading(bool succeed=false)
	{
		// On failure "..." is shown until the connectivity coroutine answers, and the button stays
		// disabled; only success enables it.
		if(succeed==false)
		{
			showLeaderboard.GetComponentInChildren<Text>().text = "Uploading Failed!\n" + "...";
			StartCoroutine(MyTools.CheckInternetConnection((isConnected) => {
				if (isConnected) {
					showLeaderboard.GetComponentInChildren<Text>().text = "Uploading Failed!";
				} else {
					showLeaderboard.GetComponentInChildren<Text>().text = "Uploading Failed!\nNo Internet Connection!";
				}
			}));
		}
		else
		{
			showLeaderboard.GetComponentInChildren<Button>().interactable = true;
			showLeaderboard.GetComponentInChildren<Text>().text = "Score Uploaded\nTo Leaderboard";
		}
	}

	/// <summary>
	/// Blocks a second StartGameReal while one runs; it is cleared near the end of the coroutine
	/// and on the early exit for the confirm dialog.
	/// </summary>
	bool startGameRealRunning = false;

	public void StartGame(string nameOfLevel){
		if(!startGameRealRunning && MaskHide.inProgress == false ){
			StartCoroutine (StartGameReal(nameOfLevel));
		}
	}

	/// <summary>
	/// Commands: "LastLevel", "CONTINUE" (resume a pending challenge, moving past a finished stage,
	/// or else start one), "NEXT", "*Rec" plus a stage name, "*Playback", "NEWGAME" or
	/// "NEWGAMECONFIRMED". Any other non-empty string is played as a stage outside a challenge, and
	/// an empty one keeps mLastStageName.
	/// </summary>
	private IEnumerator StartGameReal (string nameOfLevel) {
		HintSounds.SP.StopAllSounds ();
		startGameRealRunning = true;
		if (BladeGame.mBladeGame != null) {
			BladeGame.mBladeGame.DestroyBloodParticle ();
			BladeGame.mBladeGame.KillBloodyFinger ();
		}

		// Set before the first yield, so Escape handling and new StartGame calls are blocked
		// during the transition.
		MaskHide.inProgress = true;
		yield return new WaitForSeconds(0.08f);
		// Removes replay UI left from an earlier replay before this start may create a new one.
		Destroy(replayUIHolder);

		if(nameOfLevel=="LastLevel") {
			Game.SetPlayingChallenge(true);
		} 
		else 
			if(nameOfLevel=="CONTINUE") {
				Game.SetPlayingChallenge(true);
				if(Game.mGame.IsPendingChallenege(Game.mActualPackId)) {
					mLastStageName=Game.mGame.GetPendingChallenegeStage(Game.mActualPackId);
					if(Game.mGame.mGameSave.IsActStageDone(Game.mActualPackId))
					{
						mLastStageName=Game.mGame.mPackMan.GetNextStage(Game.mActualPackId,mLastStageName);
					}

				} 
				else {
					Game.mGame.StartChallenege();
					mLastStageName=Game.mGame.mPackMan.GetFirstStage(Game.mActualPackId);
					PlayerPrefs.SetString("currentLevel"+Game.mActualPackId, mLastStageName);
				}
			} 
			else 
				if(nameOfLevel=="NEXT") {
					mLastStageName=Game.mGame.mPackMan.GetNextStage(Game.mActualPackId,mLastStageName);
				} 
				else 
					if(nameOfLevel!="")
					{
						// For example "*RecABC" plays back stage "ABC" outside a challenge.
						if (nameOfLevel.Length > 3 && nameOfLevel.Substring(0, 4) == "*Rec") 
						{
							Game.SetPlayingChallenge(false);
							mLastStageName = nameOfLevel.Substring(4);
							Game.mGame.mGameRecorder.SetPlayBack(true, false);
							replayUIHolder=Instantiate(replayUI,gameObject.transform,false);

						} 
						else 
							if(nameOfLevel=="*Playback") 
							{
								mLastStageName=mLastStageForPlayback;
								Game.mGame.mGameRecorder.SetPlayBack(true, true);
								replayUIHolder=Instantiate(replayUI,gameObject.transform,false);
							}
							else 
								if(nameOfLevel=="NEWGAME"||nameOfLevel=="NEWGAMECONFIRMED") 
								{
									// An unconfirmed new game over a pending challenge asks first;
									// the dialog calls StartGame("NEWGAMECONFIRMED"), and both
									// flags are reset so that call is not blocked.
									if(Game.mGame.IsPendingChallenege(Game.mActualPackId) && nameOfLevel!="NEWGAMECONFIRMED")
									{
										InfoWindow.SP.InfoWriteOutTitle("Start New Challenge",()=>{SP.StartGame("NEWGAMECONFIRMED");});
										InfoWindow.SP.InfoWriteOutDesciption("Your current progress in the challenge will be overwritten. Are you sure?");
										startGameRealRunning=false;
										MaskHide.inProgress=false;
										yield break;
									}

									Game.SetPlayingChallenge(true);
									Game.mGame.StartChallenege();
									mLastStageName=Game.mGame.mPackMan.GetFirstStage(Game.mActualPackId);
									PlayerPrefs.SetString("currentLevel"+Game.mActualPackId, mLastStageName);
								} else {
									Game.SetPlayingChallenge(false);
									mLastStageName = nameOfLevel;
								}
					}
		// Only "*Playback" keeps the recorder's replayOrigine; every other start clears it.
		if(nameOfLevel!="*Playback"){Game.mGame.mGameRecorder.replayOrigine=null;}	
		canvasGame.SetActive(true);
		canvasRestartLevel.SetActive(false);
		canvasAllMenus.SetActive(false);

		gameBackgroundFake.SetActive(true);
		levelNameFlashIn.transform.parent.parent.gameObject.SetActive(true);
		string dn="";
		string hi="";
		int di=0;
		// dn receives the display name, and it stays empty when no stage name is set.
		if(mLastStageName!=null && mLastStageName!="")
			StageBank.GetStageInfo(mLastStageName, ref dn, ref hi, ref di);

		string packName=Game.mGame.mPackMan.GetPackNameForLevel(mLastStageName);
		// A stage with no pack shows only its name with wider spacing; otherwise the pack name
		// follows on a second, smaller line.
		if(packName==null)
		{
			levelNameFlashIn.lineSpacing=10;
			levelNameFlashIn.text=dn;
		}
		else
		{
			levelNameFlashIn.lineSpacing=1;
			levelNameFlashIn.text=dn+"\n<size=46>"+Game.mGame.mPackMan.GetPackNameForLevel(mLastStageName)+"</size>";
		}

		// A zero-second wait still puts the rest off to a later frame, so the banner and fake
		// background are drawn before the stage loads.
		yield return new WaitForSeconds(0f); 

		GameCamera.enabled = true;
		mLastStageForPlayback=mLastStageName;
		gameBackgroundFake.SetActive(false);

		HintSounds.SP.LevelLoad ();

		//analitics
		mAnalyticsLastStageName=mLastStageName;
		Game.StartStage(mLastStageName);

		// Lowers the music to 0.2 for play instead of silencing it.
		StartCoroutine(FadeMusicOut());
		startGameRealRunning=false;

		yield return new WaitForSeconds(0f); 
		MaskHide.inProgress = false;
		levelNameFlashIn.transform.parent.parent.GetComponent<Animator>().SetTrigger("GoOut");

	}

	public void BackToMainMenuDelay()
	{
		// Invoke finds the method by its name string, so renaming BackToMainMenu stops this call.
		Invoke("BackToMainMenu", 0.1f);
	}

	public void BackToMainMenu()
	{
		if (BladeGame.mBladeGame != null) {
			BladeGame.mBladeGame.DestroyBloodParticle ();
			BladeGame.mBladeGame.KillBloodyFinger ();
		}
		canvasRestartLevel.SetActive(false);
		Destroy(replayUIHolder);
		GameCamera.enabled = false;
		canvasGame.SetActive(false);
		canvasAllMenus.SetActive(true);
	}

	public void HideAllMainMenu()
	{
		for (int i = 0; i < canvasAllMenus.transform.childCount; i++) {
			canvasAllMenus.transform.GetChild (i).gameObject.SetActive (false);
		}

	}

	public void playGlassFsx()
	{
		Sfx.PlaySfx ("Glass");
	}

	/// <summary>
	/// The intro plays only when the "FirstTimePlaying" key is absent; writing it makes later
	/// launches take the "Paid" animator trigger.
	/// </summary>
	void Awake(){
		SP = this;
		audio = gameObject.GetComponent<AudioSource> ();
		if (PlayerPrefs.HasKey ("FirstTimePlaying")) {
			gameObject.GetComponent<Animator> ().SetTrigger ("Paid");
		} else {
			PlayerPrefs.SetInt ("FirstTimePlaying", 1);
			Animatics.StartIntro ();
		}
		OptionSettings.SetPlayerName ();
	}


	void Start () {
		Game.mGame.StageFinished += OnStageDone;
		// Joins the level text of the first three packs and splits it on newlines;
		// Game.mGame.mLevelPacks must hold at least three packs.
		mapsArray=(Game.mGame.mLevelPacks[0].levels+Game.mGame.mLevelPacks[1].levels+Game.mGame.mLevelPacks[2].levels).Split("\n".ToCharArray());

		// Empty when nothing was saved for the current pack.
		mLastStageName=PlayerPrefs.GetString("currentLevel"+Game.mActualPackId);

		GameCamera.enabled = false;
		// Clears any queued track so the first switch goes straight to main screen music.
		mNextMusicTypes = MusicTypes.None;
		SwitchMusic(MusicTypes.MainScreenMusic);
		OptionSettings.AppStart();
	}

	void Update () {



		// Escape is handled in order: info window, animatics, restart panel, menus, then quitting
		// the running stage; each earlier case stops the rest. It is ignored during MaskHide
		// transitions.
		if (Input.GetKeyDown (KeyCode.Escape) && !MaskHide.inProgress) {

			HintSounds.SP.StopAllSounds();

			if (InfoWindow.SP.infoCanvas.activeSelf) {
				PlayUISound ();
				InfoWindow.SP.DeActivateInfoWindow ();
				return;
			}

			if (Animatics.IsActive ()) {
				Animatics.Cancel ();
				return;
			}

			if (canvasRestartLevel.activeSelf) {
				PlayUISound ();
				if (BladeGame.mBladeGame != null) {
					BladeGame.mBladeGame.EarlyQuit ();
				}
				Game.mGame.mGameRecorder.StopReplay ();
				closeRestartCanvas.onClick.Invoke ();
			}
				else
			if (canvasAllMenus.activeSelf) {
				PlayUISound ();
				if (Credits.loadedCredits != null){
					Destroy(Credits.loadedCredits);
					return;
				}

				bool lAllMenusSwitchOff=false;
				// Goes from the last child down to index 1 and hides the first one that is active
				// and not fading out; every child from index 1 up must have a MaskHide.
				for (int i = canvasAllMenus.transform.childCount - 1; i > 0; i--) {
					if(canvasAllMenus.transform.GetChild (i).gameObject.activeSelf && canvasAllMenus.transform.GetChild (i).GetComponent<MaskHide>().fadingout==false)
					{
						canvasAllMenus.transform.GetChild (i).GetComponent<MaskHide>().Hide();
						lAllMenusSwitchOff=true;
						break;
					}
				}
				// When no menu was left to close on Android, back quits the app.
				if(!lAllMenusSwitchOff && Application.platform == RuntimePlatform.Android)
				{
					Application.Quit();
				}
			}
			else{
				if (BladeGame.mBladeGame != null) {
					PlayUISound ();
					BladeGame.mBladeGame.EarlyQuit();
					Game.mGame.mGameRecorder.StopReplay();
				}
			}
		}
	}

	// End Level
	void OnStageDone(bool aSolved){
		// Called through Game.StageFinished, which Start subscribes to. Failing the first stage of
		// a challenge resets the pack's played seconds, so the time counts from that restart.
		if(aSolved==false && Game.IsPlayingChallenge() && Game.mGame.mPackMan.GetFirstStage(Game.mActualPackId)==mLastStageName)
		{
			Game.mGame.mGameSave.ResetPlayedSec(Game.mActualPackId);
		}


		if(!canvasAllMenus.activeSelf)
		{
			textRestartLevel.transform.parent.gameObject.SetActive(true);
			textRestartLevel.gameObject.SetActive(true);
			showLeaderboard.SetActive(false);

			// lastLevel from the stage before is kept only in playback, where it hides the restart
			// button panel.
			if(Game.mGame.mGameRecorder.IsPlayBack()==false)
			{
				lastLevel=false;
			}
			else
			if(lastLevel)
			{
				textRestartLevel.transform.parent.gameObject.SetActive(false);
			}

			// A failure or non-challenge play offers RETRY of the same stage, and lastLevel only
			// records whether a next stage exists. A solved challenge stage moves mLastStageName
			// on and saves it; null means the pack is done, so NoMoreStage runs and the panel is
			// hidden.
			if (aSolved==false || Game.IsPlayingChallenge()==false) {
				textRestartLevel.text = "RETRY";

				string lNextStage=Game.mGame.mPackMan.GetNextStage(Game.mActualPackId,mLastStageName);
				if(lNextStage==null)
				{
					lastLevel=true;
				}

			} else {
				mLastStageName=Game.mGame.mPackMan.GetNextStage(Game.mActualPackId,mLastStageName);
				if(mLastStageName==null)
				{
					Game.mGame.NoMoreStage();
					lastLevel=true;
					textRestartLevel.transform.parent.gameObject.SetActive(false);
				}



				PlayerPrefs.SetString("currentLevel"+Game.mActualPackId,mLastStageName);
				textRestartLevel.text = "NEXT LEVEL";
			}

			canvasRestartLevel.SetActive(true);

			// The NextButton flag is true only outside challenges when a following stage exists.
			if (Game.IsPlayingChallenge()||lastLevel ) {
				canvasRestartLevel.GetComponent<Animator> ().SetBool ("NextButton", false);
			} else {
				canvasRestartLevel.GetComponent<Animator> ().SetBool ("NextButton", true);
			}

			canvasRestartLevel.GetComponent<Animator> ().SetBool ("Fail", !aSolved);
		}
	}






	/// <summary>
	///  MUSIC
	/// </summary>

	public void SwitchMusic(MusicTypes aMusicTypes) 
	{
		// While a switch or fade-in runs, the request is only stored, and the latest one wins.
		// Otherwise a request for the track already set is ignored.
		if (mSwitchOn) 
		{
			mNextMusicTypes = aMusicTypes;
		} 
		else 
		{
			if (mMusicType != aMusicTypes) 
			{
				StartCoroutine(DoSwitchMusic(aMusicTypes));
			} 
		}
	}


	string getMusicName(MusicTypes aMusicTypes)
	{
		// Credits and game music both map to "Music"; only the main screen has its own track.
		if(aMusicTypes == MusicTypes.MainScreenMusic)return "MusicMain";
		return "Music";
	}


	private void SetMusic(MusicTypes aMusicTypes)
	{
		// Restarts the track at volume 0; FadeMusicIn then raises it.
		mMusicType = aMusicTypes;
		Sfx.StopSfx (mMusicId);
		mMusicId = Sfx.PlaySfx (getMusicName(aMusicTypes),false);
		mMusicVolume=0;
		Sfx.SetSfxVolume (mMusicId, mMusicVolume,true);	
	}
	
	private IEnumerator DoSwitchMusic(MusicTypes aMusicTypes) 
	{
		mSwitchOn=true;
		// mMusicId starts at -1, so the first switch starts directly with no fade-out.
		if (mMusicId < 0) 
		{
			SetMusic(aMusicTypes);
			StartCoroutine(FadeMusicIn());
		} 
		else 
		{
			// Lowers the volume by 1 per second, so a fade from full takes about one second.
			while (mMusicVolume > 0) 
			{
				mMusicVolume-=Time.deltaTime * 1;
				if (mMusicVolume < 0) 
				{
					mMusicVolume=0;
				}
				Sfx.SetSfxVolume (mMusicId, mMusicVolume,true);
				
				yield return null;
			}
			
			// A track queued during the fade-out replaces the argument.
			if (mNextMusicTypes != MusicTypes.None) 
			{
				aMusicTypes=mNextMusicTypes;
				mNextMusicTypes=MusicTypes.None;
			}
			SetMusic(aMusicTypes);
			StartCoroutine(FadeMusicIn());
		}
	}

	/// <summary>
	/// Brings the current track back to full, for example from the 0.2 that FadeMusicOut leaves; it
	/// also clears mSwitchOn at the end.
	/// </summary>
	public void StartMainMenuMusic()
	{
		HintSounds.SP.StopAllSounds ();
		StartCoroutine(FadeMusicIn());
	}

	private IEnumerator FadeMusicOut() 
	{
		// From full volume the duck to 0.2 takes about 0.8 seconds; at or below 0.2 it does
		// nothing.
		while (mMusicVolume > 0.2f) 
		{
			mMusicVolume-=Time.deltaTime * 1;
			if (mMusicVolume < 0.2f) 
			{
				mMusicVolume=0.2f;
			}
			Sfx.SetSfxVolume (mMusicId, mMusicVolume,true);
			
			yield return null;
		}
	}
	
	private IEnumerator FadeMusicIn() 
	{
		while (mMusicVolume < 1) 
		{
			mMusicVolume+=Time.deltaTime * 1;
			if (mMusicVolume > 1) 
			{
				mMusicVolume=1;
			}
			Sfx.SetSfxVolume (mMusicId, mMusicVolume,true);
			
			yield return null;
		}
		// Ends the switch and starts any track queued in the meantime; a queued track equal to the
		// current one is dropped by SwitchMusic.
		mSwitchOn=false;
		if (mNextMusicTypes != MusicTypes.None) 
		{
			SwitchMusic(mNextMusicTypes);
			mNextMusicTypes=MusicTypes.None;
		}
	}

	int mMusicId = -1;
	MusicTypes mNextMusicTypes=MusicTypes.None;

	public void ChoosePack(string packID)
	{
		// Selects the pack and loads its saved current stage, or empty if none was saved.
		Game.mActualPackId=packID;
		mLastStageName=PlayerPrefs.GetString("currentLevel"+Game.mActualPackId);
	}

	public AudioClip[] audioUIsounds;
	public float audioUIsoundsVolume;
	private int  audioUILastPlayedId;
	public void shopSyringeMerge(bool blue)
	{
		if (blue) {
			shopSyringe.color = Color.blue;
		} else {
			shopSyringe.color = Color.red;
		}

	}

	/// <summary>
	/// With the default -1 arguments, volume is drawn from 0.6 to 1.0 and pitch from 0.7 to 1.3,
	/// and the volume is scaled by Sfx.mSfxVolume. The loop redraws until the clip differs from the
	/// last one played, unless fewer than two clips exist.
	/// </summary>
	public void PlayUISound(float volume=-1,float pitch=-1)
	{
		int rand;
		while(true)
		{
			rand=Random.Range(0,audioUIsounds.Length);
			if(rand!=audioUILastPlayedId || audioUIsounds.Length<2)
				break;
		}
		if(volume==-1)volume=Random.Range(0.6f,1.0f);
		if(pitch==-1)pitch=Random.Range(0.7f,1.3f);
		audio.pitch=pitch;
		audioUILastPlayedId=rand;
		audio.PlayOneShot(audioUIsounds[rand],volume*Sfx.mSfxVolume);
	}
}
