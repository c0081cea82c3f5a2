/*
 * Runs the main menu panel. Start makes sure the sound settings exist, matches the toggle sprites
 * to them, wires the button handlers, puts the game into Menu mode and slides the buttons in with
 * iTween. A handler on GRIStarter.EventModeChanged swaps between this panel and the in-game GUI.
 * On entry to Menu it also resets two display counters, which Update then counts up toward the
 * real score and best score each frame. Music and SFX buttons flip a PlayerPrefs flag and a sprite
 * together. Play and Tutorial start a run by setting the mode and zeroing score and obstacles.
 */
using UnityEngine;

public class MenuView : MonoBehaviour {

	public AudioSource[] its3DSounds;
	
	/// <summary>
	/// The panel on this object, shown in Menu mode while itsInGameGUI is hidden, and hidden during
	/// play.
	/// </summary>
	private dfControl itsDfControl;
	
	public dfControl itsInGameGUI;
	
	public dfButton itsButtonMusic;
	public dfButton itsButtonSFX;
	public dfButton itsButtonPlay;
	public dfButton itsButtonMore;
	public dfButton itsButtonLeaderBoards;
	public dfButton itsButtonShare;
	public dfButton itsButtonRate;
	public dfButton itsButtonTutorial;
	
	public dfSprite itsButtonMusicToggle;
	public dfSprite itsButtonSFXToggle;
	public dfSprite itsButtonPlayToggle;
	
	public dfLabel itsCurrentScoreLabel;
	public dfLabel itsBestScoreLabel;
	
	string itsToggleOnSprite = "toggl_onnormal_32";
	string itsToggleOffSprite = "toggl_normal_32";
	
	string itsSFXTextureName = "icon_sfx";
	string itsSFXTextureNameActive = "icon_sfx_active";
	
	string itsAudioTextureName = "icon_music";
	string itsAudioTextureNameActive = "icon_music_active";
	
	//Scoring
	int itsTmpBestScore = -2;
	int itsTmpCurrentScore = -2;
	
	/// <summary>
	/// Set when the leaderboard button is tapped before sign-in; the authentication handler opens
	/// the leaderboards and clears it.
	/// </summary>
	private bool itsEnqueuedLeaderBoardOpen;
	
	// Use this for initialization
	void Start () {
		GPGManager.authenticationSucceededEvent += HandleAuthenticationSucceededEvent;
		itsDfControl = GetComponent<dfControl>();
		
		GRIStarter aGRIStarter = KGFAccessor.GetObject<GRIStarter>();
		// Must run before the PlayerPrefs reads below, so both keys hold 0 or 1 on first launch.
		aGRIStarter.InitSound();
		
		if(PlayerPrefs.GetInt("music") == 0) {
			// Only a stored 0 changes the sprite, to the plain icon that the music handler pairs
			// with the off state.
			itsButtonMusicToggle.SpriteName = itsAudioTextureName;
		}
		
		if(PlayerPrefs.GetInt("SFX") == 0) {
			itsButtonSFXToggle.SpriteName = itsSFXTextureName;
		}
		
		itsButtonMusic.MouseUp += HandleButtonMusicMouseUp;
		itsButtonSFX.MouseUp += HandleButtonSFXMouseUp;
		itsButtonLeaderBoards.MouseUp += HandleButtonLeaderboardsMouseUp;
		
		itsButtonPlay.MouseUp += HandleButtonPlayMouseUp;
		
		itsButtonShare.MouseUp += HandleButtonShareMouseUp;
		itsButtonRate.MouseUp += HandleButtonRateMouseUp;
		itsButtonTutorial.MouseUp += HandleButtonTutorialMouseUp;
		itsButtonMore.MouseUp += HandleButtonMoreMouseUp;
		
		// The subscription comes before SetMode, so this handler runs for the initial Menu mode
		// and shows this panel. This SetMode also counts as the first Menu entry in GRIStarter's
		// ad counter.
		GRIStarter.EventModeChanged += HandleEventModeChanged;
		GRIStarter.SetMode(GRIStarter.Mode.Menu);
		
		// The buttons stay hidden until their tween calls its first update method, which makes
		// them visible. For SFX and More this happens after their 0.2 and 0.4 second delays.
		itsButtonMusic.IsVisible = false;
		itsButtonSFX.IsVisible = false;
		itsButtonMore.IsVisible = false;
		itsButtonPlay.IsVisible = false;
		
		// Each button starts one width left of its resting x and eases in elastically over 4
		// seconds. With a width of 80, SFX goes from -110 to -30.
		iTween.ValueTo(gameObject, iTween.Hash("from", -itsButtonMusic.Width, "to", 0, "time", 4f, "onupdate", "ButtonMusicUpdate", "easetype", iTween.EaseType.easeOutElastic));
		iTween.ValueTo(gameObject, iTween.Hash("from", -(itsButtonSFX.Width + 30), "to", -30, "time", 4f, "onupdate", "ButtonSFXUpdate", "easetype", iTween.EaseType.easeOutElastic, "delay", 0.2f));
		iTween.ValueTo(gameObject, iTween.Hash("from", -(itsButtonMore.Width + 60), "to", -60, "time", 4f, "onupdate", "ButtonMoreUpdate", "easetype", iTween.EaseType.easeOutElastic, "delay", 0.4f));
		// Play moves in y only, from its height away back to its current y.
		iTween.ValueTo(gameObject, iTween.Hash("from", (itsButtonPlay.RelativePosition.y + itsButtonPlay.Height), "to", itsButtonPlay.RelativePosition.y, "time", 4f, "onupdate", "ButtonPlayUpdate", "easetype", iTween.EaseType.easeOutElastic));
		
		// Fades the play sprite's color between white and magenta and back every half second,
		// endlessly.
		iTween.ValueTo(gameObject, iTween.Hash("from", Color.white, "to", Color.magenta, "time", 0.5f, "onupdate", "ButtonPlayColorUpdate", "looptype", iTween.LoopType.pingPong));
	}
	
	private void HandleAuthenticationSucceededEvent (string obj)
	{
		if(itsEnqueuedLeaderBoardOpen) {
			PlayGameServices.showLeaderboards();
			itsEnqueuedLeaderBoardOpen = false;
		}
	}

	void HandleAuthenticationSucceededEventIos ()
	{
	}
	
	/// <summary>
	/// iTween calls these methods by name through "onupdate", so renaming one breaks its animation
	/// without any compile error.
	/// </summary>
	void ButtonMusicUpdate(float thePosition) {
		itsButtonMusic.IsVisible = true;
		itsButtonMusic.RelativePosition = new Vector3(thePosition, itsButtonMusic.RelativePosition.y, itsButtonMusic.RelativePosition.z);
	}
	
	void ButtonSFXUpdate(float thePosition) {
		itsButtonSFX.IsVisible = true;
		itsButtonSFX.RelativePosition = new Vector3(thePosition, itsButtonSFX.RelativePosition.y, itsButtonSFX.RelativePosition.z);
	}
	
	void ButtonMoreUpdate(float thePosition) {
		itsButtonMore.IsVisible = true;
		itsButtonMore.RelativePosition = new Vector3(thePosition, itsButtonMore.RelativePosition.y, itsButtonMore.RelativePosition.z);
	}
	
	void ButtonTutorialUpdate(float thePosition) {
		itsButtonTutorial.IsVisible = true;
		itsButtonTutorial.RelativePosition = new Vector3(thePosition, itsButtonTutorial.RelativePosition.y, itsButtonTutorial.RelativePosition.z);
	}
	
	void ButtonShareUpdate(float thePosition) {
		itsButtonShare.IsVisible = true;
		itsButtonShare.RelativePosition = new Vector3(thePosition, itsButtonShare.RelativePosition.y, itsButtonShare.RelativePosition.z);
	}
	
	void ButtonLeaderboardsUpdate(float thePosition) {
		itsButtonLeaderBoards.IsVisible = true;
		itsButtonLeaderBoards.RelativePosition = new Vector3(thePosition, itsButtonLeaderBoards.RelativePosition.y, itsButtonLeaderBoards.RelativePosition.z);
	}
	
	void ButtonPlayUpdate(float thePosition) {
		itsButtonPlay.IsVisible = true;
		itsButtonPlay.RelativePosition = new Vector3(itsButtonPlay.RelativePosition.x, thePosition, itsButtonPlay.RelativePosition.z);
	}
	
	void ButtonPlayColorUpdate(Color theColor) {
		itsButtonPlayToggle.Color = theColor;
	}

	// Update is called once per frame
	void Update () {
		CountScoreUp();
	}
	
	void HandleButtonMusicMouseUp (dfControl control, dfMouseEventArgs mouseEvent)
	{
		GRIStarter aGRIStarter = KGFAccessor.GetObject<GRIStarter>();
		
		// Both the stored flag and the sprite must agree. If they differ, neither branch runs and
		// the tap does nothing.
		if(PlayerPrefs.GetInt("music") == 0 && itsButtonMusicToggle.SpriteName == itsAudioTextureName) {
			itsButtonMusicToggle.SpriteName = itsAudioTextureNameActive;
			aGRIStarter.MusicEnable(true);
			
			PlayerPrefs.SetInt("music", 1);
		}else if(PlayerPrefs.GetInt("music") == 1 && itsButtonMusicToggle.SpriteName == itsAudioTextureNameActive) {
			itsButtonMusicToggle.SpriteName = itsAudioTextureName;
			aGRIStarter.MusicEnable(false);
			
			PlayerPrefs.SetInt("music", 0);
		}
			
	}
	
	void HandleButtonSFXMouseUp (dfControl control, dfMouseEventArgs mouseEvent)
	{
		GRIStarter aGRIStarter = KGFAccessor.GetObject<GRIStarter>();
		
		// Same rule as music: the flag and the sprite must match, and a tap flips both together
		// with the volume.
		if(PlayerPrefs.GetInt("SFX") == 0 && itsButtonSFXToggle.SpriteName == itsSFXTextureName) {
			itsButtonSFXToggle.SpriteName = itsSFXTextureNameActive;
			aGRIStarter.SFXEnable(true);
			
			PlayerPrefs.SetInt("SFX", 1);
		}else if(PlayerPrefs.GetInt("SFX") == 1 && itsButtonSFXToggle.SpriteName == itsSFXTextureNameActive) {
			itsButtonSFXToggle.SpriteName = itsSFXTextureName;
			aGRIStarter.SFXEnable(false);
			
			PlayerPrefs.SetInt("SFX", 0);
		}
	}

	void HandleButtonLeaderboardsMouseUp (dfControl control, dfMouseEventArgs mouseEvent)
	{
		Debug.Log("Try open leaderboards");
		
		if (PlayGameServices.isSignedIn())
		{
			//If you are signed in, you're free to pop them anytime you like.
			PlayGameServices.showLeaderboards();
		}
		else
		{
			//If you need to have the user signed in to see leaderboards, initiate the login here. When the
			//authentication event is received, if successful, you can then show the leaderboards above.
			itsEnqueuedLeaderBoardOpen = true;
			PlayGameServices.authenticate();
		}
	}

	void HandleButtonPlayMouseUp (dfControl control, dfMouseEventArgs mouseEvent)
	{
		GRITutorial aTutorial = KGFAccessor.GetObject<GRITutorial>();
		
		// A tutorial state of 0 starts a Training run; any other value starts an Ingame run.
		if(aTutorial.GetTutorialState() == 0) {
			GRIStarter.SetMode(GRIStarter.Mode.Training);
		}else {
			GRIStarter.SetMode(GRIStarter.Mode.Ingame);
		}
		
		// Score and obstacles are zeroed after the mode change. The mode handlers in GRIStarter
		// and in this class don't read them when entering play modes.
		GRIStarter.SetScore(0);
		GRIStarter.SetObstacles(0);
	}

	void HandleButtonShareMouseUp (dfControl control, dfMouseEventArgs mouseEvent)
	{
		// The share subject carries the best score, not the score of the last run.
		int aBestScore = GRIStarter.GetBestScore();
		
		// Builds an Android ACTION_SEND text intent holding the store link, with the best score in
		// the subject line, and starts it from Unity's current activity. This path needs the
		// Android player. The bridge objects and the intent references that the calls return are
		// disposed, so that each tap releases its native references.
		using (AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent"))
		using (AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent"))
		{
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND")).Dispose();
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "https://play.google.com/store/apps/details?id=com.example.game").Dispose();
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "QUADCORE Score:" + aBestScore).Dispose();
			intentObject.Call<AndroidJavaObject>("setType", "text/plain").Dispose();
			using (AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call ("startActivity", intentObject);
			}
		}
	}

	void HandleButtonRateMouseUp (dfControl control, dfMouseEventArgs mouseEvent)
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
	}
	
	void HandleButtonTutorialMouseUp (dfControl control, dfMouseEventArgs mouseEvent)
	{
		GRITutorial aTutorial = KGFAccessor.GetObject<GRITutorial>();
		// The tutorial is reset and a Training run is always started, whatever the tutorial state
		// was.
		aTutorial.ResetTutorial();
		
		GRIStarter.SetMode(GRIStarter.Mode.Training);
		
		GRIStarter.SetScore(0);
		GRIStarter.SetObstacles(0);
	}

	void HandleButtonMoreMouseUp (dfControl control, dfMouseEventArgs mouseEvent)
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.moregames");
	}
	
	void HandleEventModeChanged (GRIStarter.Mode theOldMode, GRIStarter.Mode theNewMode)
	{
		if(theNewMode == GRIStarter.Mode.Menu) {
			itsDfControl.IsVisible = true;
			itsInGameGUI.IsVisible = false;
			
			// Resetting to -2 makes CountScoreUp run both labels up again from below zero every
			// time the menu appears.
			itsTmpBestScore = -2;
			itsTmpCurrentScore = -2;
		}else if(theNewMode == GRIStarter.Mode.Ingame || theNewMode == GRIStarter.Mode.Training || theNewMode == GRIStarter.Mode.IngameTraining) {
			itsDfControl.IsVisible = false;
			itsInGameGUI.IsVisible = true;
			
			// Each entry into a play mode, including IngameTraining, starts at speed 0.35, which
			// IncreaseSpeed then raises.
			GRIStarter.SetSpeed(0.35f);
		}
	}
	
	int Toggle(int theIntValue) {
		if(theIntValue == 0) {
			return 1;
		} else {
			return 0;
		}
	}
	
	void AdjustToggleSprites() {
		GRIStarter aGRIStarter = KGFAccessor.GetObject<GRIStarter>();
		
		Debug.LogError("music: "+PlayerPrefs.GetInt("music"));
		if(PlayerPrefs.GetInt("music") == 0 && itsButtonMusicToggle.SpriteName == itsAudioTextureName) {
			itsButtonMusicToggle.SpriteName = itsAudioTextureNameActive;
			aGRIStarter.MusicEnable(true);
		}else if(PlayerPrefs.GetInt("music") == 1 && itsButtonMusicToggle.SpriteName == itsAudioTextureNameActive) {
			itsButtonMusicToggle.SpriteName = itsAudioTextureName;
			aGRIStarter.MusicEnable(false);
		}
		
		if(PlayerPrefs.GetInt("SFX") == 0 && itsButtonSFXToggle.SpriteName == itsSFXTextureName) {
			itsButtonSFXToggle.SpriteName = itsSFXTextureNameActive;
			aGRIStarter.SFXEnable(true);
		}else if(PlayerPrefs.GetInt("SFX") == 1 && itsButtonSFXToggle.SpriteName == itsSFXTextureNameActive) {
			itsButtonSFXToggle.SpriteName = itsSFXTextureName;
			aGRIStarter.SFXEnable(false);
		}
	}
	
	/// <summary>
	/// Each frame the counter moves by 2% of the remaining gap, truncated, plus 1. Large gaps close
	/// fast, and the step never goes past the target. For example, a best of 250 from -2 gives a
	/// gap of 252, so the step is 5 + 1 = 6 and the counter moves to 4. With a gap of 10 the step
	/// is 1.
	/// </summary>
	private void CountScoreUp() {
		if(itsTmpBestScore < GRIStarter.GetBestScore()) {
			int aDiffToScore = GRIStarter.GetBestScore() - itsTmpBestScore;
			int aAdd = (int) (aDiffToScore * 0.02f) + 1;
			itsTmpBestScore += aAdd;
			// The label changes only while the counter is below its target, so a target that drops
			// below the shown value leaves the label as it is.
			itsBestScoreLabel.Text = "" + itsTmpBestScore;
		}
		
		if(itsTmpCurrentScore < GRIStarter.GetScore()) {
			int aDiffToScore = GRIStarter.GetScore() - itsTmpCurrentScore;
			int aAdd = (int) (aDiffToScore * 0.02f) + 1;
			itsTmpCurrentScore += aAdd;
			itsCurrentScoreLabel.Text = "" + itsTmpCurrentScore;
		}
	}
}
