/*
 * Runs whole races through the shared cRaceTest helpers to check mode rules: survival
 * eliminations, one-time pickups and the respawn of cars that leave the track. Each test starts a
 * race, advances simulated time with frames, and then reads the manager, the HUD labels and the
 * message objects that are found by their "(Clone)" names. The 3.1 s wait before the car is moved
 * lets the start countdown hand the cars to their drivers.
 */
using UnityEngine;
using Xunit;

public class cRaceModeTests : cRaceTest
{
	[Fact]
	public void survivalTakesOutTheLastCarUntilOneIsLeft()
	{
		startRace(setup: data => data.m_surviveTimer = 4);
		frames(3.1f);
		moveTo(0);
		driveLap();
		Assert.Equal("2", hud("UIGame", "Lap"));
		Assert.True(shown("UIGame").transform.FindChild("SurviveTimer").gameObject.activeSelf);
		// With a 4 s survive timer, one of the two opponents is out by about 6 s into the race.
		// The racer that goes is not fixed, so Assert.Single only requires exactly one of racers 1
		// and 2 to have a deactivated vehicle.
		frames(2.8f);
		Assert.Equal(2, m_manager.getNumActiveRacers());
		Assert.Single(new int[] { 1, 2 }, i => !m_manager.getRacerStats(i).vehical.activeSelf);
		Assert.NotNull(GameObject.Find("MesRivals0(Clone)"));

		// Four more seconds take out the other opponent. The end message appears at once, but the
		// results screen only shows about 2 s later.
		frames(4);
		Assert.Equal(1, m_manager.getNumActiveRacers());
		Assert.NotNull(GameObject.Find("MesTimeModeEnd(Clone)"));
		Assert.Null(shown("UILevelDone"));
		frames(2);
		Assert.Equal("1", hud("UILevelDone", "Place"));
	}

	[Fact]
	public void survivalEndsWhenTheTrackedCarIsOut()
	{
		startRace(setup: data => data.m_surviveTimer = 4);
		// The player is never moved, so the player is the car taken out. Its controller is removed
		// but the object stays active, and the results show place 3.
		frames(7.2f);
		Assert.Null(m_player.GetComponent<cPlayerVehicalCtrl>());
		Assert.True(m_player.activeSelf);
		Assert.NotNull(GameObject.Find("MesTimeModeEnd(Clone)"));
		frames(2.1f);
		Assert.Equal("3", hud("UILevelDone", "Place"));
	}

	[Fact]
	public void pickupsAddMoneyAndCheckpointsOnce()
	{
		// One checkpoint is set, so the HUD counts down from 1. A second lap must leave the money
		// at 100, which shows that each pickup is removed once collected.
		startRace(setup: data => data.m_numCheckPoints = 1);
		frames(3.1f);
		Assert.Equal("1", hud("UIGame", "CheckPointsLeft"));
		moveTo(0);
		driveLap();
		Assert.Equal(100, m_manager.bonusMoney);
		Assert.Equal(1, m_manager.checkPointsActivated);
		Assert.Equal("0", hud("UIGame", "CheckPointsLeft"));
		Assert.NotNull(GameObject.Find("MesMoneyUp(Clone)"));
		Assert.NotNull(GameObject.Find("MesCheckPoint(Clone)"));
		Assert.Null(GameObject.Find("BonusMoney"));
		Assert.Null(GameObject.Find("BonusCheckPoint"));
		driveLap();
		Assert.Equal(100, m_manager.bonusMoney);
	}

	/// <summary>
	/// The car must sit on its nearest waypoint to within 3 decimals, with zero velocity. Its
	/// horizontal forward must have a dot product of 1 with the direction to the next waypoint, so
	/// y is ignored.
	/// </summary>
	private static void assertOnTrackFacingAlong(GameObject car, cTrackData track)
	{
		cWayPoint point = track.getNearestWayPoint(car.transform.position);
		Assert.Equal(0f, (point.position - car.transform.position).magnitude, 3);
		Vector3 along = (track.getNextWayPoint(point.index).position - point.position).normalized;
		Assert.Equal(1f, car.transform.forward.x * along.x + car.transform.forward.z * along.z, 3);
		Assert.Equal(0f, car.rigidbody.velocity.magnitude);
	}

	[Fact]
	public void resetAreaRespawnsOpponentsAtOnceAndThePlayerTwoSecondsLater()
	{
		startRace();
		frames(3.1f);
		Vector3 off = GameObject.Find("ResetArea").transform.position;
		GameObject opponent = m_manager.getRacerStats(1).vehical;
		opponent.transform.position = off;
		// A single 0.02 s frame is enough for an opponent to be put back on the track.
		cEngine.runFrame(0.02f);
		assertOnTrackFacingAlong(opponent, m_manager.trackData);

		m_player.transform.position = off;
		// The player gets the out message but stays at the reset area through about 1.84 s, and is
		// back on the track by about 2.04 s.
		frames(0.04f);
		Assert.NotNull(GameObject.Find("MesOut(Clone)"));
		frames(1.8f);
		Assert.Equal(off.z, m_player.transform.position.z);
		frames(0.2f);
		assertOnTrackFacingAlong(m_player, m_manager.trackData);

		// R respawns the player from any position. The key is held for one frame and checked one
		// frame after release.
		m_player.transform.position = new Vector3(100, 0, 0);
		cEngine.pressKey(KeyCode.R);
		cEngine.runFrame(0.02f);
		cEngine.releaseKey(KeyCode.R);
		cEngine.runFrame(0.02f);
		assertOnTrackFacingAlong(m_player, m_manager.trackData);
	}
}
