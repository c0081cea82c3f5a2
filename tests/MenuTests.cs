/*
 * Drives the menu's buttons through TestScene and checks their effects: sound volumes, toggle
 * sprites, PlayerPrefs, text written by platform calls, files in the scene's folder, and material
 * and camera state. Each test builds its own TestScene, some seeded with prefs text such as
 * "BestScore=42", and Restart() gives a new scene that keeps what was saved. Output() is called
 * with its result dropped before an action, so the next call returns only what that action wrote.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The menu's jobs, its services and effects, through the example's scene and the game's scripts.</summary>
public class MenuTests
{
	[Fact]
	public void Music_and_SFX_toggles_switch_save_and_hold_over_a_restart()
	{
		TestScene aScene = new TestScene();
		KGFSoundManager aSound = aScene.itsSoundManager;

		// The first click switches music off in three places at once (volume 0, the "icon_music"
		// sprite, saved pref 0), and the second click restores all three.
		aScene.Click("Music");
		Assert.Equal(0, aSound.GetVolume(KGFSoundManager.KGFAudioType.Music));
		Assert.Equal("icon_music", aScene.itsMenu.itsButtonMusicToggle.SpriteName);
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		aScene.Click("Music");
		Assert.Equal(1, aSound.GetVolume(KGFSoundManager.KGFAudioType.Music));
		Assert.Equal("icon_music_active", aScene.itsMenu.itsButtonMusicToggle.SpriteName);
		Assert.Equal(1, PlayerPrefs.GetInt("music"));

		aScene.Click("SFX");
		Assert.Equal(0, aSound.GetVolume(KGFSoundManager.KGFAudioType.SFX));
		// Muting SFX must also silence the 3D sound source.
		Assert.Equal(0, aScene.its3DSound.volume);
		Assert.Equal("icon_sfx", aScene.itsMenu.itsButtonSFXToggle.SpriteName);
		// Music goes off again, so both toggles are off when the scene restarts.
		aScene.Click("Music");

		// The restarted scene must rebuild icons and volumes, the 3D source included, from the
		// saved zeros alone.
		TestScene aRestarted = aScene.Restart();
		Assert.Equal("icon_music", aRestarted.itsMenu.itsButtonMusicToggle.SpriteName);
		Assert.Equal("icon_sfx", aRestarted.itsMenu.itsButtonSFXToggle.SpriteName);
		Assert.Equal(0, aRestarted.itsSoundManager.GetVolume(KGFSoundManager.KGFAudioType.Music));
		Assert.Equal(0, PlayerPrefs.GetInt("SFX"));
		Assert.Equal(0, aRestarted.itsSoundManager.GetVolume(KGFSoundManager.KGFAudioType.SFX));
		Assert.Equal(0, aRestarted.its3DSound.volume);
	}

	[Fact]
	public void Toggle_does_nothing_where_icon_and_saved_value_disagree()
	{
		TestScene aScene = new TestScene();
		// The icons show off while prefs and volumes stay at 1, so icon and saved value disagree,
		// and neither click may change a pref, a volume or the music icon.
		aScene.itsMenu.itsButtonMusicToggle.SpriteName = "icon_music";
		aScene.itsMenu.itsButtonSFXToggle.SpriteName = "icon_sfx";

		aScene.Click("Music");
		aScene.Click("SFX");

		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.Equal(1, PlayerPrefs.GetInt("SFX"));
		Assert.Equal(1, aScene.itsSoundManager.GetVolume(KGFSoundManager.KGFAudioType.Music));
		Assert.Equal(1, aScene.itsSoundManager.GetVolume(KGFSoundManager.KGFAudioType.SFX));
		Assert.Equal("icon_music", aScene.itsMenu.itsButtonMusicToggle.SpriteName);
	}

	[Fact]
	public void Leaderboards_sign_in_then_show_and_a_best_round_is_submitted()
	{
		// "tutorial=7" marks the tutorial done, so the later round scores in normal play.
		TestScene aScene = new TestScene(null, "tutorial=7");
		aScene.Output();

		aScene.Click("LeaderBoards");
		string anOutput = aScene.Output();
		int aSignIn = anOutput.IndexOf("signed in");
		Assert.True(aSignIn >= 0);
		// The first click must sign in before it submits the stored best of 0 and before it shows
		// the boards. The trailing space keeps "submit score 1 " from matching "submit score 10 ".
		Assert.True(anOutput.IndexOf("submit score 0 ") > aSignIn);
		Assert.True(anOutput.IndexOf("show leaderboards") > aSignIn);
		aScene.Click("LeaderBoards");
		anOutput = aScene.Output();
		Assert.Contains("show leaderboards", anOutput);
		// Once signed in, a second click only shows the boards.
		Assert.DoesNotContain("signed in", anOutput);

		aScene.Click("Play");
		aScene.FollowUntil(() => GRIStarter.GetScore() >= 1, 10);
		aScene.Crash();
		Assert.Contains("submit score " + GRIStarter.GetScore() + " ", aScene.Output());
	}

	[Fact]
	public void Share_sends_the_store_link_and_best_score_and_Rate_and_More_open_the_store()
	{
		TestScene aScene = new TestScene(null, "BestScore=42");
		aScene.Output();

		aScene.Click("Share");
		string anIntent = aScene.Output();
		Assert.Contains("startActivity setAction(android.intent.action.SEND)", anIntent);
		Assert.Contains("putExtra(android.intent.extra.TEXT, https://play.google.com/store/apps/details?id=com.example.game)", anIntent);
		// Only the end of the subject is pinned: "Score:42" comes from the seeded best.
		Assert.Matches(new Regex(@"putExtra\(android\.intent\.extra\.SUBJECT, [^)]*Score:42\)"), anIntent);
		Assert.Contains("setType(text/plain)", anIntent);

		aScene.Click("Rate");
		aScene.Click("More");
		// Exact equality lets Rate and More write nothing but their two pages, in click order.
		Assert.Equal("open url: https://play.google.com/store/apps/details?id=com.example.game\nopen url: https://play.google.com/store/apps/details?id=com.example.moregames\n", aScene.Output());
	}

	[Fact]
	public void Banner_shows_in_the_menu_only_and_every_5th_return_shows_an_interstitial()
	{
		TestScene aScene = new TestScene();
		aScene.Click("Play");
		Assert.False(AdMobAndroid.itsBannerShown);

		for (int aReturn = 1; aReturn <= 10; aReturn++)
		{
			aScene.Output();
			// Setting Menu counts as a return. Of returns 1 to 10, only 5 and 10 give aReturn % 5
			// == 0, so those two must request and show an interstitial and the other eight
			// neither.
			GRIStarter.SetMode(GRIStarter.Mode.Menu);
			string anOutput = aScene.Output();
			Assert.True(AdMobAndroid.itsBannerShown);
			Assert.Equal(aReturn % 5 == 0, anOutput.Contains("interstitial requested"));
			Assert.Equal(aReturn % 5 == 0, anOutput.Contains("interstitial shown"));
		}
	}

	[Fact]
	public void Space_saves_numbered_screenshots_in_the_data_folder()
	{
		TestScene aScene = new TestScene();

		aScene.Key(0.1f, KeyCode.Space);
		Assert.Single(Directory.GetFiles(aScene.Folder, "*.png"));
		Assert.Single(Directory.GetFiles(aScene.Folder, "*_1.png"));
		aScene.Key(0.1f, KeyCode.Space);
		Assert.Single(Directory.GetFiles(aScene.Folder, "*_2.png"));
	}

	[Fact]
	public void Tube_scrolls_and_wraps_and_the_reflection_renders_its_cubemap_at_start()
	{
		TestScene aScene = new TestScene();
		int aWraps = 0;
		float aLast = aScene.itsTubeMaterial.GetTextureOffset("_MainTex").y;

		// 90 frames of 1/60 s make 1.5 s. Each frame the offset must stay in [-1, 0] and either
		// fall by 1/60 or jump up, which counts as a wrap. A total fall of 1.5 cannot fit in that
		// range without a wrap.
		for (int aFrame = 0; aFrame < 90; aFrame++)
		{
			aScene.Run(1 / 60f);
			float anOffset = aScene.itsTubeMaterial.GetTextureOffset("_MainTex").y;
			Assert.InRange(anOffset, -1, 0);
			if (anOffset > aLast)
				aWraps++;
			else
				Assert.Equal(aLast - 1 / 60f, anOffset, 3);
			aLast = anOffset;
		}
		Assert.NotEqual(0, aWraps);

		// 63 sets six bits, one per cubemap face, so every face must be rendered at start. The
		// reflection's single camera must then be disabled and cull only layer 8 (1 << 8 = 256).
		Assert.Equal(63, aScene.itsReflection.itsCubemap.itsRenderedFaces);
		Camera aCamera = aScene.itsReflection.GetComponentsInChildren<Camera>(true).Single();
		Assert.False(aCamera.enabled);
		Assert.Equal(1 << 8, aCamera.cullingMask);
	}

	[Fact]
	public void Score_labels_count_up_to_their_target_without_passing_it()
	{
		TestScene aScene = new TestScene(null, "BestScore=500");
		GRIStarter.SetMode(GRIStarter.Mode.Menu);

		aScene.Run(1 / 60f);
		// One 60th of a second already gives 9, so the count-up moves several per frame. Over 5 s
		// it must never pass 500 and must end on it.
		Assert.Equal("9", aScene.itsMenu.itsBestScoreLabel.Text);
		aScene.Run(5, () => Assert.True(int.Parse(aScene.itsMenu.itsBestScoreLabel.Text) <= 500));
		Assert.Equal("500", aScene.itsMenu.itsBestScoreLabel.Text);
	}
}
