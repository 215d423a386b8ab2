/*
 * End-to-end checks of race loading and start-up: the loading screen's mode icon and track sprite,
 * the cars, track, camera, music and HUD that startRace sets up, and the first-time help and
 * countdown that hand the cars to player and AI controllers. State passes through cGlobal's static
 * start data and the saved profile. chooseProfile and resetStartData therefore run before the
 * start data is filled.
 */
using System;
using UnityEngine;
using Xunit;

public class cRaceTests : cRaceTest
{
	[Theory]
	[InlineData(0, 0, 3, "ModeClassic", "scr_track01")]
	[InlineData(0, 0, 2, "ModeDuel", "scr_track01")]
	[InlineData(0, 1, 2, "ModeCheckPoints", "scr_track01")]
	[InlineData(30, 1, 2, "ModeTime", "")]
	public void loadingShowsOneModeIconThenLoadsTheRace(float surviveTimer, int checkPoints, int racers, string icon, string sprite)
	{
		// The rows show the icon priority. A survive timer wins over checkpoints, checkpoints win
		// over the racer count, and two racers mean a duel while three mean classic.
		frames(0.1f);
		chooseProfile();
		cGlobal.resetStartData();
		cRaceStartData data = cGlobal.raceStartData;
		data.m_sceneName = "Track01";
		data.m_spriteName = sprite;
		data.m_surviveTimer = surviveTimer;
		data.m_numCheckPoints = checkPoints;
		data.m_racersNames = new string[racers];
		Array.Fill(data.m_racersNames, "playerSport01");
		m_global.changeGUI(m_global.m_uiLoading);
		frames(0.1f);

		GameObject loading = shown("UILoading");
		// An empty sprite name makes the loading screen fall back to scr_track02.
		Assert.Equal(sprite == "" ? "scr_track02" : sprite, loading.transform.FindChild("TrackSprite").GetComponent<UISprite>().spriteName);
		foreach (string mode in new string[] { "ModeClassic", "ModeDuel", "ModeCheckPoints", "ModeTime" })
		{
			Assert.Equal(mode == icon, loading.transform.FindChild(mode).gameObject.activeSelf);
		}
		// The cursor stays visible during loading and is hidden once the race scene has loaded
		// about 1 s later.
		Assert.True(Screen.showCursor);
		frames(1);
		Assert.False(Screen.showCursor);
		Assert.NotNull(GameObject.Find("RaceMain"));
		Assert.Null(shown("UILoading"));
	}

	[Fact]
	public void raceSetupPlacesTheCarsAndLoadsTheTrack()
	{
		// A green body colour and an upgrade at level 2 for playerSport01 are saved before the
		// start, so the race must read them back from the profile.
		cGlobal.setCarBodyColor(new Color(0, 1, 0, 1));
		chooseProfile();
		cProfileManager profiles = new cProfileManager();
		profiles.getCurrentProfile().setUpgrades("playerSport01", 0, 2);
		profiles.save();
		startRace(nextTrack: 1);

		// Track 1 is a night race, which is why the player's spotlight is expected on.
		Assert.True(cGlobal.raceStartData.isNight);
		string route = cGlobal.raceStartData.m_activeObjects[0];
		Assert.True(GameObject.Find("RaceMain").transform.FindChild(route).gameObject.activeSelf);
		// cRaceStarter is gone once setup has finished.
		Assert.Null(GameObject.Find("RaceManager").GetComponent<cRaceStarter>());
		Assert.Equal(3, m_manager.getNumRacers());

		cVehicalCore core = m_player.GetComponent<cVehicalCore>();
		// Maximum speed is 30 plus the upgrade table entry for level 2.
		Assert.Equal(30 + cConstants.c_upgradeMaxSpeed[2], core.m_maxSpeed);
		Assert.Equal(4450, core.m_enginePower);
		Assert.Equal(1f, core.m_drivingWheelsColliders[0].GetComponent<WheelCollider>().sidewaysFriction.stiffness);
		Assert.Equal(1f, m_player.transform.FindChild("Body").FindChild("carBody").renderer.materials[0].GetColor("_Color").g);
		Assert.Equal(new Vector3(64, 0, 12).ToString(), m_player.transform.position.ToString());
		Assert.True(m_player.transform.FindChild("Body").FindChild("Spotlight").gameObject.activeSelf);
		for (int i = 1; i < 3; i++)
		{
			// Every opponent starts at ground height 0.
			Assert.Equal(0f, m_manager.getRacerStats(i).vehical.transform.position.y);
		}

		Assert.Same(m_player.transform.FindChild("CameraPivot"), GameObject.Find("GameCamera").GetComponent<SmoothFollow>().target);
		Assert.NotNull(GameObject.Find("Finish").GetComponent<cFinishTrigger>());
		// track02 is a circle of radius 60 whose first point is under the finish line
		Assert.Equal(new Vector3(60, 0, 0).ToString(), m_manager.trackData.getWayPoint(0).position.ToString());
		Assert.Equal(36, m_manager.trackData.getNumWayPoints());
		AudioSource music = GameObject.Find("MusicSource").GetComponent<AudioSource>();
		Assert.True(music.loop && music.isPlaying);
		Assert.NotNull(shown("UIGame"));
		// Starting the race logs an analytics levelStart event.
		Assert.True(logged("Analytics event 'levelStart': levelIndex=level0"));
	}

	[Fact]
	public void helpWaitsForAKeyThenTheCountdownHandsTheCarsToTheirDrivers()
	{
		// With seenHelp false, the help panel waits for a key. Pressing Space hides it and saves
		// firstTime as 0 to the profile.
		startRace(seenHelp: false);
		frames(1);
		Assert.True(shown("UIGame").transform.FindChild("FirstTimeHelp").gameObject.activeSelf);
		cEngine.pressKey(KeyCode.Space);
		frames(0.04f);
		cEngine.releaseKey(KeyCode.Space);
		Assert.False(shown("UIGame").transform.FindChild("FirstTimeHelp").gameObject.activeSelf);
		Assert.Equal(0, new cProfileManager().getCurrentProfile().firstTime);

		// The countdown runs about 3 s after the help closes. There is no player controller at 2.9
		// s, but one is present 0.2 s later, and the opponents get AI controllers.
		frames(2.9f);
		Assert.Null(m_player.GetComponent<cPlayerVehicalCtrl>());
		frames(0.2f);
		Assert.NotNull(m_player.GetComponent<cPlayerVehicalCtrl>());
		Assert.NotNull(m_manager.getRacerStats(1).vehical.GetComponent<cAIVehicalCtrl>());
		Assert.Null(m_manager.getRacerStats(1).vehical.GetComponent<cPlayerVehicalCtrl>());

		cEngine.setAxis("Vertical", 1);
		frames(2);
		Assert.True(m_manager.getRaceTime().getTimePassedNumber() > 1.9f);
		Assert.True(m_player.transform.position.z > -60);
		float fov = GameObject.Find("GameCamera").GetComponent<Camera>().fov;
		// The camera's field of view widens with speed, at 90 plus half the speed.
		Assert.Equal(90 + m_player.rigidbody.velocity.magnitude / 2, fov, 1);
	}
}
