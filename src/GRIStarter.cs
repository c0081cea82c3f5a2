/*
 * Keeps game-wide state in static fields (mode, score, obstacles, best score and a death counter)
 * and reaches the game speed on this instance through KGFAccessor. SetMode is the hub. It switches
 * music tracks and restores volumes, counts entries into Menu so that an interstitial ad is
 * requested every itsNumberOfDeathsToShowAd times, and then raises EventModeChanged. This
 * instance's own handler shows the banner only in Menu. On a return to Menu at the best score, it
 * queues a leaderboard submission that waits for sign-in. Audio settings are stored as 0 or 1
 * under the PlayerPrefs keys "music" and "SFX".
 */
using System;
using UnityEngine;

public class GRIStarter : KGFObject {
	
	public enum Mode {

		Menu,
	
		Ingame,
		
		Training,
		
		IngameTraining,
		
		Ad
	
	}
	
	/// <summary>
	/// Raised at the end of SetMode with the old and new mode. HandleEventModeChanged here and
	/// MenuView both subscribe.
	/// </summary>
	public static event Action<Mode, Mode> EventModeChanged;
	
    const string ANDROID_INTERSTITIAL_AD_UNIT_ID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    const string ANDROID_BANNERS_AD_UNIT_ID		 = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	const string IOS_INTERSTITIAL_AD_UNIT_ID = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
	const string IOS_BANNERS_AD_UNIT_ID = "YOUR_IOS_BANNER_AD_UNIT_ID";
	
	/// <summary>
	/// Starts as Menu, the first enum member, so the first SetMode logs a transition from Menu.
	/// </summary>
	private static Mode itsCurrentMode;
	
	public float itsGameSpeed = 1f;
	
	private static int itsScore;
	
	private static int itsObstacles;
	
	private static int itsBestScore;
	
	/// <summary>
	/// Starts at -1 so that the Menu entry at startup brings the counter to 0 before any run is
	/// counted.
	/// </summary>
	private static int itsDeaths = -1;
	public static int itsNumberOfDeathsToShowAd = 5;
	
	const string itsLeaderboardIDAndroid = "YOUR_ANDROID_LEADERBOARD_ID";
	const string itsLeaderboardIDIos = "YOUR_IOS_LEADERBOARD_ID";
	
	/// <summary>
	/// The score waiting for submission, or null when nothing is pending. A newer score replaces
	/// one still waiting for sign-in.
	/// </summary>
	private int? itsEnqueuedScoreSend;

	protected override void KGFAwake() {
		base.KGFAwake();
		
		// An instance handler on a static event, so banner and leaderboard logic follows every
		// mode change made through the static SetMode.
		EventModeChanged += HandleEventModeChanged;
		
		//Score
		InitScore();
		
		InitAdMob();
		InitLeaderBoard();
	}
	
	void InitScore() {
		// A missing key reads as 0, so the best score is 0 on first launch.
		itsBestScore = PlayerPrefs.GetInt("BestScore");
	}
	
	static void SaveBestScore() {
		// The comparison is strict, so a tie with the stored best writes nothing.
		if(itsScore > itsBestScore) {
			itsBestScore = itsScore;
			PlayerPrefs.SetInt("BestScore", itsBestScore);
		}
	}
	
	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 120;
	}
	
	private void InitAdMob() {
		AdMobAndroid.createBanner(ANDROID_BANNERS_AD_UNIT_ID, AdMobAndroidAd.smartBanner, AdMobAdPlacement.BottomCenter);
		// An interstitial is shown as soon as it loads, so the request in SetMode leads straight
		// to display.
		AdMobAndroidManager.interstitialReceivedAdEvent += OnInterstisialLoaded;
	}
	
	private void InitLeaderBoard() {
		GPGManager.authenticationSucceededEvent += HandleAuthenticationSucceededEventAndroid;
	}

	void DoSendScoreToLeaderBoard (int theScore)
	{
		// The score is stored first, so the authentication-success handler can submit it if
		// sign-in finishes later.
		itsEnqueuedScoreSend = theScore;
		
		if(PlayGameServices.isSignedIn()) {
			CheckEnqueuedScoreSend ();
		} else {
			PlayGameServices.attemptSilentAuthentication();
		}
	}
	
	void CheckEnqueuedScoreSend () {
		// Sign-in is checked again here because this method also runs from the authentication
		// callbacks.
		if(PlayGameServices.isSignedIn()) {
			if(itsEnqueuedScoreSend != null) {
				PlayGameServices.submitScore(itsLeaderboardIDAndroid, itsEnqueuedScoreSend.Value);
				itsEnqueuedScoreSend = null;
			}
		}
	}
	
	//Interstisals
	
	private void OnInterstisialsClosed () {
		itsDeaths = 0;
		
		SetMode(Mode.Menu);
	}
	
	private void OnInterstisialLoaded () {
		AdMobAndroid.displayInterstital();
	}

	public static void SetMode(Mode theNewMode) {
		// Both objects must be registered with KGFAccessor before any mode change, because they
		// are used without null checks.
		KGFSoundManager aSoundManager = KGFAccessor.GetObject<KGFSoundManager>();
		GRIStarter aGRIStarter = KGFAccessor.GetObject<GRIStarter>();
		
		Debug.Log("Mode transition:" + itsCurrentMode + " -> " + theNewMode);
		Mode anOldMode = itsCurrentMode;
		itsCurrentMode = theNewMode;
		
		// Volumes are restored after the menu track starts, so the stored on/off settings decide
		// whether it is heard.
		if(theNewMode == Mode.Menu) {
			aSoundManager.Stop("backgroundgame");
			aSoundManager.PlayMusic("backgroundmenu");
			aGRIStarter.MusicRestoreFromPlayerPrefs();
			aGRIStarter.SFXRestoreFromPlayerPrefs();
			
			// With the default threshold of 5, the count goes from -1 to 0 at startup, and the
			// fifth later entry into Menu reaches 5, requests an ad and resets the count to 0.
			itsDeaths++;
			
			if(itsDeaths >= itsNumberOfDeathsToShowAd) {
				Debug.LogError("Display");
		
				AdMobAndroid.requestInterstital(ANDROID_INTERSTITIAL_AD_UNIT_ID);
				
				itsDeaths = 0;
			}
		}
		
		if(theNewMode == Mode.Ingame || theNewMode == Mode.Training) {
			aSoundManager.Stop("backgroundmenu");
			aSoundManager.PlayMusic("backgroundgame");
			aGRIStarter.MusicRestoreFromPlayerPrefs();
		}
		
		if(EventModeChanged != null) {
			EventModeChanged(anOldMode, itsCurrentMode);
		}
	}
	
	public static Mode GetMode() {
		return itsCurrentMode;
	}
	
	public static void SetScore(int theScore) {
		itsScore = theScore;
	}
	
	public static void SetObstacles(int theObstacles) {
		itsObstacles = theObstacles;
	}
	
	public static int GetObstacles() {
		return itsObstacles;
	}
	
	public static int GetScore() {
		return itsScore;
	}
	
	public static void IncreaseObstacles() {
		itsObstacles++;
	}
	
	public static void IncreaseSpeed() {
		GRIStarter aGRIStarter = KGFAccessor.GetObject<GRIStarter>();
		
		// MenuView sets the speed to 0.35 when play starts, so thirty calls raise it to about
		// 1.35.
		aGRIStarter.itsGameSpeed = aGRIStarter.itsGameSpeed + 0.0333f;
		
		KGFSoundManager aSoundManager = KGFAccessor.GetObject<KGFSoundManager>();
		aSoundManager.PlaySFX("changespeed");
	}
	
	public static void SetSpeed(float theSpeed) {
		GRIStarter aGRIStarter = KGFAccessor.GetObject<GRIStarter>();
		aGRIStarter.itsGameSpeed = theSpeed;
	}
	
	public static float GetSpeed() {
		GRIStarter aGRIStarter = KGFAccessor.GetObject<GRIStarter>();
		return aGRIStarter.itsGameSpeed;
	}
	
	public static void IncreaseScore() {
		itsScore++;
		// The best score is updated on each point, so during a record run GetBestScore equals
		// GetScore.
		SaveBestScore();
	}
	
	public static int GetBestScore() {
		return itsBestScore;
	}

	void HandleAuthenticationSucceededEventAndroid (string obj)
	{
		CheckEnqueuedScoreSend();
	}
	
	void HandleAuthenticationSucceededEventIos () {
		CheckEnqueuedScoreSend();
	}
	
	void HandleEventModeChanged (Mode theOldMode, Mode theNewMode)
	{
		if(theNewMode == Mode.Menu) {
			AdMobAndroid.hideBanner(false);
		} else {
			AdMobAndroid.hideBanner(true);
		}
		
		// Equality on a return to Menu means the run reached the stored best, either as a new
		// record or as a tie.
		if(theNewMode == Mode.Menu && GetBestScore() == GetScore()) {
			DoSendScoreToLeaderBoard(GetScore());
		}
	}
	
	public void MusicEnable(bool theEnable) {
		KGFSoundManager aSoundManager = KGFAccessor.GetObject<KGFSoundManager>();
		
		if(theEnable) {
			aSoundManager.SetVolume(KGFSoundManager.KGFAudioType.Music, 1f);
		} else {
			aSoundManager.SetVolume(KGFSoundManager.KGFAudioType.Music, 0);
		}
	}
	
	public void MusicRestoreFromPlayerPrefs() {
		// Values other than 0 or 1 leave the volume unchanged. InitSound makes sure both keys
		// exist.
		if(PlayerPrefs.GetInt("music") == 0) {
			MusicEnable(false);
		} else if(PlayerPrefs.GetInt("music") == 1) {
			MusicEnable(true);
		}
	}
	
	public void SFXEnable(bool theEnable) {
		KGFSoundManager aSoundManager = KGFAccessor.GetObject<KGFSoundManager>();
		
		if(theEnable) {
			aSoundManager.SetVolume(KGFSoundManager.KGFAudioType.SFX, 1f);
			// SFX volume also drives the AudioSources under this object, not just the sound
			// manager's SFX channel.
			Enable3DSounds(true);
		} else {
			aSoundManager.SetVolume(KGFSoundManager.KGFAudioType.SFX, 0);
			Enable3DSounds(false);
		}
	}
	
	public void SFXRestoreFromPlayerPrefs() {
		if(PlayerPrefs.GetInt("SFX") == 0) {
			SFXEnable(false);
		} else if(PlayerPrefs.GetInt("SFX") == 1) {
			SFXEnable(true);
		}
	}
	
	public void Enable3DSounds(bool theEnable) {
		// Passing true includes inactive children, so sources that are switched on later already
		// have the right volume.
		AudioSource[] a3DSounds = GetComponentsInChildren<AudioSource>(true);
		
		foreach(AudioSource aSource in a3DSounds) {
			if(theEnable) {
				aSource.volume = 1;
			} else {
				aSource.volume = 0;
			}
		}
	}
	
	public void InitSound() {
		// 8 is used as a default only to detect a missing key, so a first launch stores both
		// settings as on.
		if(PlayerPrefs.GetInt("music", 8) == 8) {
			PlayerPrefs.SetInt("music", 1);
		}
		
		if(PlayerPrefs.GetInt("SFX", 8) == 8) {
			PlayerPrefs.SetInt("SFX", 1);
		}
	}
}
