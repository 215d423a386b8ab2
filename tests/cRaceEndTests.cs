/*
 * Finishes or pauses a race and checks the results screen, the reward and place saved to the
 * profile, the way back to the menus, and pause, resume and restart through keys and buttons.
 */
using UnityEngine;
using Xunit;

public class cRaceEndTests : cRaceTest
{
	/// <summary>
	/// The key is held for one frame and released before the next. runFrame moves released keys
	/// into the set that GetKeyUp reads, so the release shows in that second frame.
	/// </summary>
	private static void key(KeyCode code)
	{
		cEngine.pressKey(code);
		cEngine.runFrame(0.02f);
		cEngine.releaseKey(code);
		cEngine.runFrame(0.02f);
	}

	[Fact]
	public void thirdLapShowsTheResultsAndSavesTheReward()
	{
		startRace(setup: data =>
		{
			cProfileManager profiles = new cProfileManager();
			profiles.getCurrentProfile().setCash(1000);
			profiles.save();
		});
		frames(3.1f);
		moveTo(0);
		driveLap();
		driveLap();
		driveLap();
		cEngine.runFrame(0.02f);

		Assert.Null(shown("UIGame"));
		Assert.Equal("1", hud("UILevelDone", "Place"));
		// The expected reward is 2650 + 100 = 2750, which the saved cash must show on top of the
		// 1000 set up before the race.
		Assert.Equal("" + (2650 + 100), hud("UILevelDone", "Reward"));
		Transform done = shown("UILevelDone").transform;
		Assert.Equal("prize1", done.FindChild("Cup").GetComponent<UISprite>().spriteName);
		Assert.False(done.FindChild("TryAgain").GetComponent<UISprite>().enabled);
		Assert.True(done.FindChild("Won").GetComponent<UISprite>().enabled);
		cProfile profile = new cProfileManager().getCurrentProfile();
		Assert.Equal(1000 + 2750, profile.getCash());
		Assert.Equal(1, profile.getPlaceOnLevel(0));
		Assert.Null(m_player.GetComponent<cPlayerVehicalCtrl>());
		// After finishing, the player's car is expected to be driven by the AI.
		Assert.NotNull(m_player.GetComponent<cAIVehicalCtrl>());
		Assert.True(logged("Analytics event 'levelDone': levelIndex=level0 win=True"));

		click("Replay");
		cEngine.runFrame(0.02f);
		Assert.Null(shown("UILevelDone"));
		Assert.NotNull(shown("UIGame"));
		Assert.NotSame(m_manager, GameObject.Find("RaceManager").GetComponent<cRaceManager>());
	}

	[Theory]
	[InlineData(5, 2, 0, 2480, "2", "prize2")]
	[InlineData(12, 3, 0, 2520, "3", "prize3")]
	[InlineData(20, 1, 0, 5300, "1", "prize1")]
	[InlineData(25, 1, 0, 7400, "1", "prize1")]
	[InlineData(30, 1, 0, 10500, "1", "prize1")]
	[InlineData(0, 2, 2, 1590, "3", "prize3")]
	[InlineData(0, 0, 0, 530, "100", "prize4")]
	public void rewardFollowsLevelBandAndPlaceAndAMissedCheckpointCostsAPlace(int level, int place, int checkPoints, int reward, string shownPlace, string prize)
	{
		startRace(setup: data =>
		{
			data.m_levelIndex = level;
			data.m_numCheckPoints = checkPoints;
		});
		frames(3.1f);
		// With place 0 the player never crosses the line and is expected to show as place 100 with
		// prize4. Each car before the player is put on lap 3 past point 5 so that it ranks ahead.
		if (place > 0)
		{
			m_manager.onCrossFinishLine(m_player);
		}
		for (int i = 1; i < place; i++)
		{
			m_manager.getRacerStats(i).currentLap = 3;
			m_manager.getRacerStats(i).lastPointPassed = 5;
		}
		m_manager.getRacerStats(0).currentLap = 3;
		frames(0.04f);

		Assert.Equal(shownPlace, hud("UILevelDone", "Place"));
		Assert.Equal("" + reward, hud("UILevelDone", "Reward"));
		Assert.Equal(prize, shown("UILevelDone").transform.FindChild("Cup").GetComponent<UISprite>().spriteName);
		// The logged win is true only for places 1 to 3.
		Assert.True(logged("win=" + (shownPlace != "100" && int.Parse(shownPlace) <= 3)));
	}

	[Theory]
	[InlineData(cRaceStartData.eMODE_SINGLERACE, "Continue", "UIMainMenu")]
	[InlineData(cRaceStartData.eMODE_CHAMPIONSHIP, "Continue", "UIChampionship")]
	[InlineData(cRaceStartData.eMODE_CHAMPIONSHIP, "MainMenu", "UIMainMenu")]
	public void resultsGoBackToTheMenus(int mode, string button, string screen)
	{
		startRace(setup: data => data.currentMode = mode);
		frames(3.1f);
		m_manager.getRacerStats(0).currentLap = 3;
		frames(0.04f);
		click(button);
		cEngine.runFrame(0.02f);
		Assert.Null(GameObject.Find("RaceMain"));
		Assert.Null(shown("UILevelDone"));
		Assert.NotNull(shown(screen));
	}

	[Fact]
	public void pauseFreezesTheRaceUntilResumed()
	{
		startRace();
		frames(3.1f);
		key(KeyCode.P);
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(shown("UIPause"));
		Assert.Null(shown("UIGame"));
		float time = m_manager.getRaceTime().getTimePassedNumber();
		frames(1);
		// With the time scale at 0, a second of frames must leave the race time unchanged.
		Assert.Equal(time, m_manager.getRaceTime().getTimePassedNumber());

		key(KeyCode.P);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(shown("UIPause"));
		Assert.NotNull(shown("UIGame"));

		// Escape also pauses, and Continue on the pause screen resumes.
		key(KeyCode.Escape);
		click("Continue");
		Assert.Equal(1f, Time.timeScale);
		Assert.NotNull(shown("UIGame"));
	}

	[Fact]
	public void pauseRestartsGoesToTheMenuAndLogsMoreGames()
	{
		startRace();
		frames(3.1f);
		key(KeyCode.P);
		click("MoreGames");
		Assert.True(logged("onMoreFreeGames : " + cGlobal.getURL()));
		click("Restart");
		// Restart must clear the pause at once. After two frames a new race manager is expected.
		Assert.Equal(1f, Time.timeScale);
		Assert.False(cGlobal.m_isPaused);
		frames(0.04f);
		Assert.NotSame(m_manager, GameObject.Find("RaceManager").GetComponent<cRaceManager>());
		Assert.NotNull(shown("UIGame"));

		key(KeyCode.P);
		click("MainMenu");
		cEngine.runFrame(0.02f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("RaceMain"));
		Assert.NotNull(shown("UIMainMenu"));
	}
}
