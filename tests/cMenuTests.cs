/*
 * Drives the menus by clicking buttons and checks track selection, the race start data, profile
 * loading, and the car colour helpers.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class cMenuTests : cEngineTest
{
	private static string trackSprite()
	{
		return shown("UISelectTrack").transform.FindChild("TrackSprite").GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void selectTrackWrapsAroundGoesBackAndContinuesToCarSelection()
	{
		frames(0.1f);
		m_global.changeGUI(m_global.m_uiSelectTrack);
		frames(0.04f);
		Assert.Equal("scr_track01", trackSprite());
		click("Next");
		Assert.Equal("scr_track02", trackSprite());
		click("Next");
		// With two tracks, Next from the second track wraps to the first, and Prev wraps back.
		Assert.Equal("scr_track01", trackSprite());
		click("Prev");
		Assert.Equal("scr_track02", trackSprite());

		click("Continue");
		cRaceStartData data = cGlobal.raceStartData;
		Assert.Equal("Track02", data.m_sceneName);
		Assert.Equal("scr_track02", data.m_spriteName);
		Assert.Equal(3, data.m_numLaps);
		Assert.Equal(0, data.m_playerIndex);
		Assert.Equal(cRaceStartData.eMODE_SINGLERACE, data.currentMode);
		// Exactly one active object is expected, a line from 01 to 04, optionally reversed.
		Assert.Matches(new Regex("^#Line0[1-4](_rev)?$"), Assert.Single(data.m_activeObjects));
		Assert.NotNull(shown("UISelectCar"));

		m_global.changeGUI(m_global.m_uiSelectTrack);
		frames(0.04f);
		click("Back");
		Assert.NotNull(shown("UIMainMenu"));
	}

	[Fact]
	public void loadButtonLogsProfilesOrAsksForOne()
	{
		frames(0.1f);
		m_global.changeGUI(m_global.m_uiMainMenu);
		frames(0.04f);
		click("loadButton");
		Assert.True(logged("create new profile"));

		// A profile file is written outside the menu, so the next click must read it from disk.
		cProfileManager profiles = new cProfileManager();
		profiles.addProfile("Ann");
		profiles.addProfile("Bob");
		profiles.setCurrentProfile("Bob");
		profiles.save();
		click("loadButton");
		Assert.True(logged("current player: Bob"));
		Assert.Contains("Ann", cEngine.m_log);
	}

	[Theory]
	[InlineData(0.08f, 1f, 0.5f, 0f)]
	[InlineData(0.16f, 1f, 1f, 0f)]
	[InlineData(0.32f, 0f, 1f, 0f)]
	[InlineData(0.5f, 0f, 1f, 1f)]
	[InlineData(0.66f, 0f, 0f, 1f)]
	[InlineData(1f, 1f, 0f, 0f)]
	[InlineData(1.1f, 0f, 0f, 0f)]
	public void carColourWalksTheHueCircle(float bar, float r, float g, float b)
	{
		Color col = cGlobal.calculateCarColorByBarValue(bar);
		Assert.Equal(r, col.r, 3);
		Assert.Equal(g, col.g, 3);
		Assert.Equal(b, col.b, 3);
		Assert.Equal(1f, col.a);
	}

	[Fact]
	public void blackWhiteBarMapsOntoMinusOneToOne()
	{
		Assert.Equal(-1f, cGlobal.calculateCarColorBWCoeffByBarValue(0));
		// These values fit 2 × bar − 1: for example, 2 × 0.75 − 1 = 0.5.
		Assert.Equal(0.5f, cGlobal.calculateCarColorBWCoeffByBarValue(0.75f));
	}

	[Fact]
	public void analyticsStartsOnceWithTheGameKey()
	{
		frames(1);
		// Single fails if the start line is logged more than once during the second of frames.
		Assert.Single(cEngine.m_log, line => line == "Analytics SDK started with key 'YOUR_ANALYTICS_GAME_KEY'");
	}
}
