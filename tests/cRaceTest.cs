using System;
using UnityEngine;

/// <summary>
/// Goes to a race as the menus would, and moves the player's car along the track as a driver would.
/// </summary>
public class cRaceTest : cEngineTest
{
	protected cRaceManager m_manager;
	protected GameObject m_player;

	// The profile "Ann", current, as the profile screen would leave it.
	protected static void chooseProfile(bool seenHelp = true)
	{
		cProfileManager profiles = new cProfileManager();
		profiles.addProfile("Ann");
		profiles.setCurrentProfile("Ann");
		profiles.getCurrentProfile().firstTime = seenHelp ? 0 : 1;
		profiles.save();
	}

	protected void startRace(bool seenHelp = true, int nextTrack = 0, Action<cRaceStartData> setup = null)
	{
		frames(0.1f);
		chooseProfile(seenHelp);

		m_global.changeGUI(m_global.m_uiSelectTrack);
		frames(0.04f);
		for (int i = 0; i < nextTrack; i++)
		{
			click("Next");
		}
		click("Continue");
		cGlobal.raceStartData.m_racersNames = new string[] { "playerSport01", "playerSport01", "playerSport01" };
		if (setup != null)
		{
			setup(cGlobal.raceStartData);
		}
		m_global.changeGUI(m_global.m_uiLoading);
		frames(1.1f);
		m_manager = GameObject.Find("RaceManager").GetComponent<cRaceManager>();
		m_player = GameObject.Find("player");
	}

	// A way point file of n points on a circle, the format cTrackData reads.
	protected static TextAsset circleTrack(int n)
	{
		string text = "*SHAPE_VERTEXCOUNT " + n;
		for (int i = 0; i < n; i++)
		{
			double a = 2 * Math.PI * i / n;
			text += "\n*SHAPE_VERTEX_KNOT " + i + " " + (int)(500 * Math.Cos(a)) + " " + (int)(500 * Math.Sin(a)) + " -10";
		}
		return new TextAsset(text);
	}

	// A race manager on its own, with three racers and the given track.
	protected static cRaceManager manager(int numWayPoints, int direction)
	{
		cGlobal.resetStartData();
		cRaceManager mgr = new GameObject().AddComponent<cRaceManager>();
		mgr.numLaps = 3;
		mgr.createRacersStatsArray(3);
		for (int i = 0; i < 3; i++)
		{
			mgr.initRacerStats(new GameObject("car" + i), i);
		}
		mgr.trackData = new cTrackData(circleTrack(numWayPoints), direction);
		mgr.cameraFollowVehical(0);
		return mgr;
	}

	// A car from the example's prefab on flat ground, out of any race.
	protected static GameObject spawnCar(bool isNight = false)
	{
		frames(0.1f);
		cGlobal.resetStartData();
		cGlobal.raceStartData.isNight = isNight;
		BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
		ground.size = new Vector3(300, 1, 300);
		ground.transform.position = new Vector3(0, -0.5f, 0);
		GameObject car = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(cGlobal.getVehicalsDataPath() + "playerSport01"));
		cEngine.runFrame(0.02f);
		return car;
	}

	protected static string hud(string screenName, string labelName)
	{
		return new cSubobjectFinder().find(shown(screenName), labelName).GetComponent<UILabel>().text;
	}

	protected void moveTo(int wayPoint)
	{
		m_player.transform.position = m_manager.trackData.getWayPoint(wayPoint).position;
		cEngine.runFrame(0.02f);
	}

	// Through every way point in the track's direction, then over the finish line.
	protected void driveLap()
	{
		int n = m_manager.trackData.getNumWayPoints();
		for (int i = 1; i < n; i++)
		{
			moveTo(m_manager.trackData.m_trackDirection > 0 ? i : n - i);
		}
		moveTo(0);
	}
}
