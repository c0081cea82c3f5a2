/*
 * Plays rounds through TestScene and checks the results. It presses buttons, touches the screen
 * regions named "lt", "rt", "rb" and "pause", holds keys Q and S, and advances time with Run,
 * Follow and their Until forms, which take a time limit. It then reads GRIStarter's static mode,
 * score, speed, obstacles and best, along with sphere positions, sounds and output. Tests seeded
 * with theTutorialDone skip the tutorial, and the others start in Training at its first step.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Launch and the play jobs, through the example's scene and the game's scripts.</summary>
public class PlayTests
{
	/// <summary>
	/// Prefs text that marks the tutorial finished, so Play enters Ingame directly.
	/// </summary>
	const string theTutorialDone = "tutorial=7";

	/// <summary>
	/// Checks only x and y, each strictly within the tolerance. With the default 0.3, an x of -1.0
	/// against -1.41 is off by 0.41 and fails.
	/// </summary>
	static void AssertNear(float theX, float theY, Vector3 thePosition, float theTolerance = 0.3f)
	{
		Assert.True(Mathf.Abs(thePosition.x - theX) < theTolerance && Mathf.Abs(thePosition.y - theY) < theTolerance, "at " + thePosition);
	}

	[Fact]
	public void Launch_reaches_the_menu()
	{
		TestScene aScene = new TestScene();

		Assert.Equal(GRIStarter.Mode.Menu, GRIStarter.GetMode());
		// Launch must write the default music=1 and SFX=1 to prefs.txt in the scene's folder.
		Assert.Contains("music=1", File.ReadAllText(Path.Combine(aScene.Folder, "prefs.txt")));
		Assert.Contains("SFX=1", File.ReadAllText(Path.Combine(aScene.Folder, "prefs.txt")));
		Assert.True(aScene.itsMenu.GetComponent<dfControl>().IsVisible);
		Assert.False(aScene.itsMenu.itsInGameGUI.IsVisible);
		Assert.Equal(new[] { 0f, -30f, -60f }, new[] { "Music", "SFX", "More" }.Select(aName => aScene.itsButtons[aName].RelativePosition.x));
		Assert.Equal(600, aScene.itsButtons["Play"].RelativePosition.y);
		Assert.Equal("icon_music_active", aScene.itsMenu.itsButtonMusicToggle.SpriteName);
		Assert.True(aScene.itsSoundManager.IsPlaying("backgroundmenu"));
		Assert.True(AdMobAndroid.itsBannerShown);
		Assert.Equal("0", aScene.itsMenu.itsBestScoreLabel.Text);
		// The Play button pulses: its green channel must change within 0.1 s.
		Color aPulse = aScene.itsMenu.itsButtonPlayToggle.Color;
		aScene.Run(0.1f);
		Assert.NotEqual(aPulse.g, aScene.itsMenu.itsButtonPlayToggle.Color.g);
	}

	[Fact]
	public void Play_starts_a_fresh_round_in_training()
	{
		TestScene aScene = new TestScene();
		// Score and obstacles are set nonzero first, so Play must reset them to 0 and set speed to
		// 0.35.
		GRIStarter.SetScore(4);
		GRIStarter.SetObstacles(3);

		aScene.Click("Play");

		Assert.Equal(GRIStarter.Mode.Training, GRIStarter.GetMode());
		Assert.Equal(0, GRIStarter.GetScore());
		Assert.Equal(0, GRIStarter.GetObstacles());
		Assert.Equal(0.35f, GRIStarter.GetSpeed());
		Assert.True(aScene.itsSoundManager.IsPlaying("backgroundgame"));
		Assert.False(aScene.itsSoundManager.IsPlaying("backgroundmenu"));
		Assert.False(aScene.itsMenu.GetComponent<dfControl>().IsVisible);
		Assert.False(AdMobAndroid.itsBannerShown);
		Assert.Equal("", aScene.itsEnviroment.itsScoreLabel.Text);
	}

	[Fact]
	public void Tutorial_runs_its_steps_hands_over_at_10_is_remembered_and_replays()
	{
		TestScene aScene = new TestScene();
		aScene.Click("Play");
		Assert.Equal(GRISphere.eState.eLeftTop, aScene.VisibleHint());
		// 2.1 s is just past the 2 s a tutorial step needs.
		aScene.Follow(2.1f);
		Assert.Equal(GRISphere.eState.eRightTop, aScene.VisibleHint());

		// The tutorial must reach IngameTraining, then bring parts, then hand over to Ingame at a
		// score of exactly 10.
		aScene.FollowUntil(() => GRIStarter.GetMode() == GRIStarter.Mode.IngameTraining, 13);
		aScene.FollowUntil(() => aScene.Parts().Length > 0, 1);
		aScene.FollowUntil(() => GRIStarter.GetMode() == GRIStarter.Mode.Ingame, 20);
		Assert.Equal(10, GRIStarter.GetScore());

		// After a restart the finished tutorial is remembered, so Play skips it, while the
		// Tutorial button replays it from its first step.
		TestScene aRestarted = aScene.Restart();
		aRestarted.Click("Play");
		Assert.Equal(GRIStarter.Mode.Ingame, GRIStarter.GetMode());
		aRestarted.Crash();
		aRestarted.Click("Tutorial");
		Assert.Equal(GRIStarter.Mode.Training, GRIStarter.GetMode());
		Assert.Equal(GRISphere.eState.eLeftTop, aRestarted.VisibleHint());
	}

	[Fact]
	public void Tutorial_step_needs_2_s_in_total_of_the_asked_state()
	{
		TestScene aScene = new TestScene();
		aScene.Click("Play");

		// Time in the asked state adds up across interruptions. The 1 s on lt plus 1.05 s more
		// gives 2.05 s, which passes the step. The later 1.9 s on rt is short, and 0.15 s more
		// brings it to 2.05 s.
		aScene.Touch(1, "lt");
		aScene.Touch(1, "rt");
		Assert.Equal(GRISphere.eState.eLeftTop, aScene.VisibleHint());
		aScene.Touch(1.05f, "lt");
		Assert.Equal(GRISphere.eState.eRightTop, aScene.VisibleHint());
		aScene.Touch(1.9f, "rt");
		Assert.Equal(GRISphere.eState.eRightTop, aScene.VisibleHint());
		aScene.Touch(0.15f, "rt");
		Assert.Equal(GRISphere.eState.eLeftBottom, aScene.VisibleHint());
	}

	[Fact]
	public void Touches_steer_the_sphere_and_the_pause_button_is_ignored()
	{
		TestScene aScene = new TestScene();
		aScene.Click("Play");
		aScene.Output();

		aScene.Touch(1, "lt");
		// (-1.41, 1.41) lies 2 units out on the up-left diagonal, since 1.41 is about √2. Gravity
		// must point the opposite way, down and to the right.
		AssertNear(-1.41f, 1.41f, aScene.itsSphere.transform.localPosition);
		Assert.Equal(new Vector3(5, -5, 0), Physics.gravity);
		Assert.Contains("play bleep1", aScene.Output());

		// Touching two opposite regions splits the sphere: the left-top part goes up-left of the
		// root, the right-top part goes down-right, and the electric sound plays.
		aScene.Touch(1.5f, "lt", "rb");
		Vector3 aRoot = aScene.itsSphere.itsSphereRoot.position;
		AssertNear(-1.41f, 1.41f, aScene.itsSphere.itsPartLeftTop.position - aRoot);
		AssertNear(1.41f, -1.41f, aScene.itsSphere.itsPartRightTop.position - aRoot);
		Assert.True(aScene.itsSoundManager.IsPlaying("electric"));

		// A touch on the pause region steers nothing. The sphere returns to the centre, the
		// electric sound stops and no bleep3 is played, but the root stays where the split left
		// it.
		aScene.Touch(1, "pause");
		AssertNear(0, 0, aScene.itsSphere.transform.localPosition);
		Assert.NotEqual(aRoot, aScene.itsSphere.itsSphereRoot.position);
		Assert.False(aScene.itsSoundManager.IsPlaying("electric"));
		Assert.DoesNotContain("bleep3", aScene.Output());
	}

	[Fact]
	public void Keys_steer_the_sphere_when_nothing_touches()
	{
		TestScene aScene = new TestScene();
		aScene.Click("Play");

		// Q alone acts like an lt touch, and Q with S splits like two opposite touches.
		aScene.Key(1, KeyCode.Q);
		AssertNear(-1.41f, 1.41f, aScene.itsSphere.transform.localPosition);
		aScene.Key(1.5f, KeyCode.Q, KeyCode.S);
		AssertNear(-1.41f, 1.41f, aScene.itsSphere.itsPartLeftTop.position - aScene.itsSphere.itsSphereRoot.position);

		// With Q held during an rb touch the sphere goes to rb, so touches win over keys. The keys
		// are cleared afterwards so that Q is not left held.
		Input.keys.Add(KeyCode.Q);
		aScene.Touch(1.5f, "rb");
		Input.keys.Clear();
		AssertNear(1.41f, -1.41f, aScene.itsSphere.transform.localPosition);
	}

	[Fact]
	public void Parts_come_by_thirds_in_turning_colours_with_every_11th_the_speedup_and_score()
	{
		TestScene aScene = new TestScene(null, theTutorialDone);
		aScene.Click("Play");
		Assert.Equal(GRIStarter.Mode.Ingame, GRIStarter.GetMode());
		List<GRIObstacle> aSpawned = new List<GRIObstacle>();
		Material[] aColours = { aScene.itsRedMaterial, aScene.itsGreenMaterial, aScene.itsBlueMaterial };

		// Runs for up to 20 s until the 11th part has spawned and been destroyed. A destroyed
		// Unity object compares false, which is why the check can use the part itself.
		aScene.RunUntil(() => aSpawned.Count >= 11 && !aSpawned[10], 20, () => {
			aScene.TouchHint();
			GRIObstacle[] aParts = aScene.Parts();
			Assert.True(aParts.Length <= 3);
			foreach (GRIObstacle aPart in aParts.Except(aSpawned).ToList())
			{
				// A new part must arrive only once the others have moved far enough. With n parts
				// present, the largest position among the others must exceed (n - 1) / 3 minus
				// 0.01, so 0.657 for three parts and 0.323 for two. With one part, the default of
				// 1 always passes.
				float aFront = aParts.Where(anOther => anOther != aPart).Select(anOther => anOther.GetPosition()).DefaultIfEmpty(1).Max();
				Assert.True(aFront > (aParts.Length - 1) / 3f - 0.01f, "part " + (aSpawned.Count + 1) + " too early");
				aSpawned.Add(aPart);
				// Only the 11th part is a speedup. The rest cycle red, green, blue by spawn order,
				// so parts 1, 4, 7 and 10 are red.
				Assert.Equal(aSpawned.Count == 11, aPart is GRISpeedup);
				if (!(aPart is GRISpeedup))
					Assert.Same(aColours[(aSpawned.Count - 1) % 3], aPart.renderer.material);
			}
		});
		Assert.Equal(10, GRIStarter.GetScore());
		Assert.Equal("10", aScene.itsEnviroment.itsScoreLabel.Text);
	}

	[Fact]
	public void Speedup_raises_the_speed_and_accelerates_the_sphere_until_its_stop()
	{
		TestScene aScene = new TestScene(null, theTutorialDone);
		aScene.Click("Play");
		ParticleSystem anAccelerate = aScene.itsSphere.itsParticleSystemAccelerate;

		aScene.FollowUntil(() => GRIStarter.GetSpeed() > 0.35f, 20);
		// The first speedup must raise speed from 0.35 to 0.3833 and start the accelerate effect
		// and a camera shake.
		Assert.Equal(0.3833f, GRIStarter.GetSpeed(), 4);
		Assert.Contains("play changespeed", aScene.Output());
		Assert.True(anAccelerate.gameObject.active);
		Assert.True(aScene.itsCameraShake.IsShaking());

		// When the effect ends, the round must still be running without an explosion.
		aScene.FollowUntil(() => !anAccelerate.gameObject.active, 2);
		Assert.Equal(GRIStarter.Mode.Ingame, GRIStarter.GetMode());
		Assert.DoesNotContain("explode", aScene.Output());
	}

	[Fact]
	public void Crash_explodes_returns_to_the_menu_and_saves_a_better_best()
	{
		// The seeded best of 1 is beaten once the score reaches 2.
		TestScene aScene = new TestScene(null, theTutorialDone + "\nBestScore=1");
		aScene.Click("Play");
		aScene.FollowUntil(() => GRIStarter.GetScore() >= 2, 10);

		// The left-top part going inactive marks the explosion, and music and the 3D source must
		// then be muted.
		aScene.RunUntil(() => !aScene.itsSphere.itsPartLeftTop.gameObject.active, 10, aScene.TouchWrongState);
		Assert.Contains("play explode", aScene.Output());
		Assert.Equal(0, aScene.itsSoundManager.GetVolume(KGFSoundManager.KGFAudioType.Music));
		Assert.Equal(0, aScene.its3DSound.volume);
		// The return to the menu must come between 1.45 s and 1.55 s after the explosion.
		aScene.Run(1.45f);
		Assert.Equal(GRIStarter.Mode.Ingame, GRIStarter.GetMode());
		aScene.Run(0.1f);

		Assert.Equal(GRIStarter.Mode.Menu, GRIStarter.GetMode());
		Assert.Empty(aScene.Parts());
		Assert.True(aScene.itsSphere.itsPartLeftTop.gameObject.active);
		Assert.Equal(1, aScene.itsSoundManager.GetVolume(KGFSoundManager.KGFAudioType.Music));
		Assert.Equal(1, aScene.its3DSound.volume);
		Assert.True(AdMobAndroid.itsBannerShown);
		int aScore = GRIStarter.GetScore();
		Assert.Equal(aScore, GRIStarter.GetBestScore());
		// The menu labels get 3 s to count up to the final score.
		aScene.Run(3);
		Assert.Equal("" + aScore, aScene.itsMenu.itsCurrentScoreLabel.Text);
		Assert.Equal("" + aScore, aScene.itsMenu.itsBestScoreLabel.Text);
		aScene.Restart();
		Assert.Equal(aScore, GRIStarter.GetBestScore());
	}

	[Fact]
	public void Best_is_saved_only_when_beaten()
	{
		// With a best of 3, a score raised from 1 to 2 leaves the best at 3, while a score raised
		// from 3 to 4 makes it 4 and saves it across a restart.
		TestScene aScene = new TestScene(null, "BestScore=3");
		GRIStarter.SetScore(1);
		GRIStarter.IncreaseScore();
		Assert.Equal(3, GRIStarter.GetBestScore());
		GRIStarter.SetScore(3);
		GRIStarter.IncreaseScore();
		Assert.Equal(4, GRIStarter.GetBestScore());
		aScene.Restart();
		Assert.Equal(4, GRIStarter.GetBestScore());
	}

	[Fact]
	public void Scraping_sounds_and_shakes_while_the_sphere_is_out()
	{
		TestScene aScene = new TestScene();
		aScene.Click("Play");

		aScene.Touch(1, "lt");
		Assert.True(aScene.itsSoundManager.IsPlaying("scrape"));
		Assert.True(aScene.itsCameraShake.IsShaking());
		// Two more seconds with no touch must end both the scrape and the shake.
		aScene.Run(2);
		Assert.False(aScene.itsSoundManager.IsPlaying("scrape"));
		Assert.False(aScene.itsCameraShake.IsShaking());
	}
}
