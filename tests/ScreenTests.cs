using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test opens its screen through the console host, with a fresh PlayerPrefs file, drives it
/// with commands and frames, and reads what the screen did.
/// </summary>
public class ScreenTests : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	/// <summary>
	/// GetTempFileName creates the file empty, so Stored can be read before any flush; Dispose
	/// deletes it.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();

	public ScreenTests() => Console.SetOut(output);

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
	}

	void Open(string scene, params string[] stored)
	{
		File.WriteAllLines(prefs, stored);
		// Setting path drops cached values, so the seeded lines are read afresh instead of the
		// previous test's.
		PreviewLabs.PlayerPrefs.path = prefs;
		// The keyboard is static and would otherwise carry over from an earlier Leaderboard test.
		TouchScreenKeyboard.current = null;
		Host.Open(scene);
	}

	static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Host.Run(command);
	}

	static GameObject Find(string name) => Engine.objects.First(o => o.name == name);

	static string Texture(string name) => Find(name).renderer.sharedMaterial.mainTexture.name;

	static string Text(string name) => Find(name).GetComponent<TextMesh>().text;

	static string Loaded => Application.loadedLevelName;

	string[] Stored => File.ReadAllLines(prefs);

	[Fact]
	public void LevelSelection_TapStartsThatLevel_DragOntoAButtonStartsNothing_RetryReplays()
	{
		Open("LevelSelection");
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button").Where(b => b.name != "RetryButton").ToArray();
		// Ten rows of three: from y 4.3 down to -3.8 the step is 8.1 / 9 = 0.9.
		Assert.Equal(30, buttons.Length);
		Assert.Equal(new[] { -1.9f, 0, 1.9f }, buttons.Select(b => b.transform.position.x).Distinct());
		Assert.Equal(4.3f, buttons[0].transform.position.y, 3);
		Assert.Equal(-3.8f, buttons[29].transform.position.y, 3);

		// A press must start and end on the same button: 5 is released at screen (100, 20), world
		// (-1.75, -4.75), which hits no box, and 8 is released on 5.
		Run("down 5", "up 100 20", "down 8", "up 5");
		Assert.Equal("LevelSelection", Loaded);

		Run("tap 7");
		// GamePlay is not one of the host's scenes, so only loadedLevelName changes.
		Assert.Equal("GamePlay", Loaded);
		Assert.Contains("CurrentLevel=7", Stored);

		Open("LevelSelection");
		Run("tap RetryButton");
		Assert.Equal("GamePlay", Loaded);
		// Reopening with nothing stored emptied the file, so retry flushed no level.
		Assert.Empty(Stored);
	}

	[Fact]
	public void LevelStatus_LightsTheEarnedStars_NoneWhenFailed()
	{
		foreach (var (scene, stars, lit) in new[] { ("LevelStatus", 0, "---"), ("LevelStatus", 1, "*--"), ("LevelStatus", 2, "**-"), ("LevelStatus", 3, "***"), ("LevelFailed", 3, "---") })
		{
			Open(scene, "CurrentStars=" + stars);
			Assert.Equal(lit, string.Concat(new[] { "Star1", "Star2", "Star3" }.Select(s => Texture(s) == "StarFull" ? '*' : '-')));
		}
	}

	[Fact]
	public void LevelStatus_ButtonsAndBackKeyRouteToTheirScreens()
	{
		Open("LevelStatus", "CurrentLevel=4");
		Run("tap NextButton");
		Assert.Equal("GamePlay", Loaded);
		Assert.Contains("CurrentLevel=5", Stored);

		Open("LevelStatus", "CurrentLevel=20");
		Run("tap NextButton");
		Assert.Equal("LevelSelection", Loaded);
		Assert.Equal(new[] { "CurrentLevel=20" }, Stored);

		Open("LevelStatus");
		Run("tap ReplayButton");
		Assert.Equal("GamePlay", Loaded);
		Open("LevelStatus");
		Run("tap MenuButton");
		Assert.Equal("LevelSelection", Loaded);
		Open("LevelStatus");
		Run("key Escape");
		Assert.Equal("LevelSelection", Loaded);
	}

	[Fact]
	public void LevelStatus_ShowsTheAdOnTheFirstVisitThenEachInterval_IgnoresTapsWhileItShows()
	{
		// The count of visits lives as long as the game runs: start it as a new run does.
		typeof(LevelStatusController).GetField("m_adsShowCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 100);
		// Splitting on the line gives one piece more than its occurrences.
		int Ads() => output.ToString().Split("HZInterstitialAd.show default").Length - 1;
		Open("LevelStatus");
		// The first ad is due after between 27 and 33 frames of waiting, 0.9 s and 1.1 s at 30
		// frames a second.
		Run("wait 0.9");
		Assert.Equal(0, Ads());
		Run("wait 0.2");
		Assert.Equal(1, Ads());
		var adsAfterVisit = new List<int>();
		for (int visit = 2; visit <= 7; visit++)
		{
			Open("LevelStatus");
			Run("wait 1.1");
			adsAfterVisit.Add(Ads());
		}
		// With the host's interval of 3, ads come on visits 1, 4 and 7.
		Assert.Equal(new[] { 1, 1, 2, 2, 2, 3 }, adsAfterVisit);

		// Between the ad's started and closed messages, taps and the back key load nothing.
		Run("send OnCustomCustomFullScreenAdsStartedFromTGCustomAds", "tap ReplayButton", "key Escape");
		Assert.Equal("LevelStatus", Loaded);
		Run("send OnCustomCustomFullScreenAdsClosedFromTGCustomAds", "tap ReplayButton");
		Assert.Equal("GamePlay", Loaded);
	}

	[Fact]
	public void LevelCompleted_MenuAndReplayLoadTheirScenes_APressEndingElsewhereLoadsNothing()
	{
		Open("LevelCompleted");
		Run("down MenuButton", "up ReplayButton");
		Assert.Equal("LevelCompleted", Loaded);
		Run("tap MenuButton");
		Assert.Equal("Menu", Loaded);

		Open("LevelCompleted");
		Run("tap ReplayButton");
		Assert.Equal("GamePlay", Loaded);
	}

	string Rows(int count) => string.Join("|", Enumerable.Range(0, count).Select(i => Text("Name" + i) + " " + Text("Score" + i)));

	static int RowsShown() => Enumerable.Range(0, 10).Count(i => Find("Name" + i).renderer.enabled && Find("Score" + i).renderer.enabled);

	[Fact]
	public void Leaderboard_InsertsTheScoreBelowTies_KeepsTheTypedName()
	{
		Open("Leaderboard", "TGHighScore0Name=Bo", "TGHighScore0Score=900", "TGHighScore1Name=Cy", "TGHighScore1Score=500", "CurrentScore=500", "ShowReplay=1");
		// The 500 ties Cy and goes below it at index 2 under the placeholder name; unused rows
		// read Your Name 0.
		Assert.Equal("Bo 900|Cy 500|Your Name 500|Your Name 0", Rows(4));
		Assert.Equal(1, RowsShown());
		// Rows appear over time: one at open, six after 15 more frames.
		Run("wait 0.5");
		Assert.Equal(6, RowsShown());
		Assert.Contains("CurrentScore=0", Stored);
		Assert.Equal(-1.2f, Find("MenuButton").transform.position.x);

		// type fills the open keyboard and marks it done; the next frame takes the name and
		// flushes it under index 2.
		Run("type Ann");
		Assert.Equal("Bo 900|Cy 500|Ann 500|Your Name 0", Rows(4));
		Assert.Contains("TGHighScore2Name=Ann", Stored);
		Assert.Contains("TGHighScore2Score=500", Stored);
	}

	[Fact]
	public void Leaderboard_ScoreOfZeroInsertsNothing_WithoutReplayTheMenuButtonMoves()
	{
		Open("Leaderboard", "TGHighScore0Name=Bo", "TGHighScore0Score=900", "CurrentScore=0", "ShowReplay=0");
		Assert.Equal("Bo 900|Your Name 0", Rows(2));
		Assert.Null(TouchScreenKeyboard.current);
		Assert.Equal(2.5f, Find("MenuButton").transform.position.x);
		// x 10 is screen x 240 + 10 × 80 = 1040, past the 480-pixel width, so Replay is off
		// screen.
		Assert.Equal(10f, Find("ReplayButton").transform.position.x);
		Run("tap MenuButton");
		Assert.Equal("Menu", Loaded);
	}

	[Fact]
	public void Leaderboard_ContinueFromPausedStateShowsEveryRow_QuitEndsTheSessionLog()
	{
		Open("Leaderboard");
		Run("send ContinueFromPausedState");
		Assert.True(Find("Title").renderer.enabled);
		Assert.Equal(10, RowsShown());
		// Quit sends OnApplicationQuit to each behaviour without running a frame.
		Engine.Quit();
		Assert.Contains("Session ended", output.ToString());
	}

	[Fact]
	public void ButtonState_ShowsItsTextureForPressReleaseToggleAndState()
	{
		Open("LevelCompleted");
		Run("down MenuButton");
		Assert.Equal("ButtonDown", Texture("MenuButton"));
		// Screen centre (240, 400) is world (0, 0), away from the button, yet the release restores
		// ButtonUp.
		Run("up 240 400");
		Assert.Equal("ButtonUp", Texture("MenuButton"));

		var state = Find("MenuButton").GetComponent<ButtonState>();
		state.m_isToggle = true;
		Run("down MenuButton");
		Assert.Equal("ButtonUp", Texture("MenuButton"));
		state.SetState(2);
		Assert.Equal("ButtonDown", Texture("MenuButton"));
		state.SetState(1);
		Assert.Equal("ButtonUp", Texture("MenuButton"));
	}

	[Fact]
	public void LevelButton_SetTextLabelsBoth_GetTextReadsIt()
	{
		var button = new GameObject("LevelButton").AddComponent<LevelButton>();
		button.m_label1 = new GameObject("Label1").AddComponent<TextMesh>();
		button.m_label2 = new GameObject("Label2").AddComponent<TextMesh>();
		button.SetText("12");
		Assert.Equal("12", button.m_label2.text);
		Assert.Equal("12", button.GetText());
	}

	[Fact]
	public void Sound_NoClipPlaysWhenSoundIsOff()
	{
		Open("LevelCompleted", "SoundEnabled=0");
		Run("tap MenuButton");
		Assert.Equal("Menu", Loaded);
		Assert.DoesNotContain("PlayClipAtPoint", output.ToString());

		Open("LevelCompleted");
		Run("tap MenuButton");
		Assert.Contains("PlayClipAtPoint Click", output.ToString());
	}

	[Fact]
	public void Desktop_AMouseClickStartsALevelAsATouchDoes()
	{
		Open("LevelSelection");
		// Set after Open, since Open forces Android; Press then sets the mouse fields instead of
		// touches.
		Application.platform = RuntimePlatform.WindowsPlayer;
		Run("tap 3");
		Assert.Equal("GamePlay", Loaded);
		Assert.Contains("CurrentLevel=3", Stored);
	}
}
